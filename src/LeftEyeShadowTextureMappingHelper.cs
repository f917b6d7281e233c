/*
 * Builds a left eye shadow mesh of 12 vertices from landmarks 0-2, 17-21 and 36-39. GetUV converts
 * 12 pixel positions to texture space without scaling, and GetTriangles forms 10 triangles over
 * those vertices.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeftEyeShadowTextureMappingHelper : TextureMappingHelper {
  private GameObject meshObject;

  public LeftEyeShadowTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    // Three runs map landmarks 0-2 to vertices 0-2, 17-21 to vertices 3-7, and 36-39 to vertices
    // 8-11; GetTriangles depends on this numbering, and the point list needs at least 40 entries.
    List<Vector3> meshVertics=new List<Vector3>();
    for(int i=0;i<3;i++){
      // With the object at the origin, a landmark at (cx, -cy) maps to (0,0), because x = cx - cx
      // and y = -(-cy + cy).
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }

    for(int i=17;i<22;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }

    for(int i=36;i<40;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    return meshVertics;
  }

  public override Vector2[] GetUV(Texture leftEyeShadowTexture){
    Vector2[] _uv=new Vector2[]{new Vector2(6,105),new Vector2(3,179),new Vector2(12,255),

      new Vector2(61,43),new Vector2(102,12),new Vector2(150,2),
      new Vector2(201,13),new Vector2(249,36),new Vector2(107,116),
      new Vector2(140,92),new Vector2(179,98),new Vector2(212,126),
    };
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      // UVs depend on texture size: on a 256-pixel-tall texture, pixel y 255 gives v = 1 - 255/256
      // ≈ 0.004.
      uv[i] = new Vector2(_uv[i].x/ leftEyeShadowTexture.width,1-(_uv[i].y) / leftEyeShadowTexture.height);
    }

    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{ 0,8,1, 1,8,2, 8,0,3, 3,4,8, 8,4,9, 9,4,5, 9,5,10, 10,5,6, 10,6,11, 11,6,7};
  }
}
