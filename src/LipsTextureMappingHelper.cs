/*
 * Builds a lip mesh from the 20 landmarks 48 to 67 and pairs them with 20 UV pixel positions.
 * Twenty triangles band the outer ring (vertices 0-11) to the inner ring (vertices 12-19), and
 * triangle 12,11,0 closes the loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class LipsTextureMappingHelper : TextureMappingHelper {
  private GameObject meshObject;

  public LipsTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    List<Vector3> meshVertics=new List<Vector3>();
    // Index 67 is read, so the point list needs at least 68 entries.
    for(int i=48;i<68;i++){  //用来渲染嘴唇的索引 48-67
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    return meshVertics;
  }

  public override Vector2[] GetUV(Texture lipsTexture){
    Vector2[] _uv=new Vector2[]{
      new Vector2(2,55),new Vector2(36,23),new Vector2(72,1),new Vector2(95,10),new Vector2(120,2),new Vector2(156,23),new Vector2(192,54),
      new Vector2(155,90),new Vector2(120,105),new Vector2(93,109),new Vector2(67,106),new Vector2(34,90),new Vector2(18,54),
      new Vector2(70,40),new Vector2(93,39),new Vector2(117,39),new Vector2(177,55),new Vector2(119,63),new Vector2(93,65),
      new Vector2(70,63)
    };
    float scale=1.3128206f;
    // Multiplying by width/512 and later dividing by width cancel out, so u is pixel x times
    // 1.3128206/512 at any width; for example, (192,54) on a 512x512 texture gives about (0.492,
    // 0.862).
    scale *= lipsTexture.width / 512f;
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      _uv[i] *= scale;
      uv[i] = new Vector2(_uv[i].x / lipsTexture.width,1-(_uv[i].y) / lipsTexture.height);
    }

    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{0,1,12, 12,1,13, 13,1,2, 13,2,14, 14,2,3, 14,3,15, 15,3,4, 15,4,16, 16,4,5, 16,5,6, 16,6,7, 16,7,8 ,8,17,16, 17,8,9, 17,9,18, 18,9,10, 18,10,19, 19,10,11, 19,11,12, 12,11,0};
  }
}
