/*
 * Builds a two-part cheek mesh from face landmarks: GetVertices picks 28 landmark points, GetUV
 * returns 28 matching texture coordinates, and GetTriangles joins them into two sets of 12
 * triangles, one over vertices 0 to 13 and one over vertices 14 to 27.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlushTextureMappingHelper : TextureMappingHelper {

  public BlushTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    // Landmarks 28 and 30 appear in both halves with the same UV pixels, (294,59) and (292,159),
    // so the halves meet along a shared seam but keep separate vertices; the largest index read is
    // 54, so the point list needs at least 55 entries.
    int[] faceIndexs=new int[]{0,1,2,3,4,5,6,48,49,31,30,28,39,36,10,11,12,13,14,15,16,45,42,28,30,35,53,54};
    return GetVertices(pointsInWebCamTexture,webCamTextureCenter,webCamTextureSize,faceIndexs);
  }

  public override Vector2[] GetUV(Texture blushTexture){
    Vector2[] _uv=new Vector2[]{new Vector2(5,1),new Vector2(1,77),new Vector2(12,154),new Vector2(24,229),
      new Vector2(48,305),new Vector2(90,362),new Vector2(147,419),new Vector2(189,314),
      new Vector2(220,282),new Vector2(229,201),new Vector2(292,159),new Vector2(294,59),
      new Vector2(212,27),new Vector2(110,13),

      new Vector2(418,425),
      new Vector2(476,375),new Vector2(521,312),new Vector2(551,244),
      new Vector2(568,168),new Vector2(580,90),new Vector2(585,15),new Vector2(476,23),new Vector2(369,30),
      new Vector2(294,59),new Vector2(292,159),new Vector2(341,203),new Vector2(346,288),new Vector2(386,320)
    };
    
    float scale = 0.8737201f;
    scale *= blushTexture.width / 512f;
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      _uv[i] *= scale;
      uv[i] = new Vector2(_uv[i].x/ blushTexture.width,1-(_uv[i].y) / blushTexture.height);
    }
    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{0,13,12, 0,12,1, 1,12,11, 1,11,2, 2,11,10, 2,10,3, 3,10,9, 3,9,4, 4,9,8, 4,8,5, 5,8,7, 5,7,6,
                     21,20,22, 22,20,19, 22,19,23, 23,19,18, 23,18,24, 24,18,17, 24,17,25, 25,17,16,
                     25,16,26, 26,16,15, 26,15,27, 27,15,14 };
  }
}
