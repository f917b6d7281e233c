/*
 * Builds a nose mesh of two 8-vertex halves, vertices 0-7 and 8-15, with six triangles each. Their
 * inner edges use landmarks 62, 51, 30 and 28 at UV pixel x 256, the midpoint of the 512 base;
 * with scale 1, u is pixel x / 512 at any width.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoseTextureMappingHelper : TextureMappingHelper {

  public NoseTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }
  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    // Landmarks 4 and 12 are each listed twice with identical UVs, (32,223) and (478,232), which
    // gives the duplicated vertices 2-3 and 8-9.
    int[] faceIndexs=new int[]{2,3,4,4,62,51,30,28,12,12,13,14,28,30,51,62 };
    return GetVertices(pointsInWebCamTexture,webCamTextureCenter,webCamTextureSize,faceIndexs);
  }

  public override Vector2[] GetUV(Texture noseTexture){
    Vector2[] _uv=new Vector2[]{
      new Vector2(1,88),new Vector2(12,155),new Vector2(32,223),new Vector2(32,223),
      new Vector2(256,225),new Vector2(256,196),new Vector2(256,93),new Vector2(256,2),
      new Vector2(478,232),new Vector2(478,232),new Vector2(500,167),new Vector2(511,101),
      new Vector2(256,2),new Vector2(256,93),new Vector2(256,196),new Vector2(256,225)
    };
    float scale = 1f;
    scale *= noseTexture.width / 512f;
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      _uv[i] *= scale;
      uv[i] = new Vector2(_uv[i].x / noseTexture.width,1-(_uv[i].y) / noseTexture.height);
    }
    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{0,7,1, 1,7,6, 1,6,2, 2,6,5, 2,5,3, 3,5,4,
                     12,11,10, 12,10,13, 13,10,9, 13,9,14, 14,9,8, 14,8,15 };
  }
}
