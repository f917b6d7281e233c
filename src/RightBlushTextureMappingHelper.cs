/*
 * Builds a right-cheek mesh of 12 vertices: GetVertices appends landmarks 11-16, 45-46, 29-30, 35
 * and 54 as positions relative to the mesh object, and GetUV converts 12 fixed pixel positions
 * without scaling. GetTriangles returns the same 10-triangle list as
 * LeftBlushTextureMappingHelper.
 */
using System.Collections.Generic;
using UnityEngine;

public class RightBlushTextureMappingHelper : TextureMappingHelper {
  /// <summary>
  /// Assigned only in the constructor; its position is removed from each landmark so the vertices
  /// are relative to this object.
  /// </summary>
  private GameObject meshObject;

  public RightBlushTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    List<Vector3> meshVertics=new List<Vector3>();
    // The runs map landmarks 11-16 to vertices 0-5, 45-46 to 6-7, 29-30 to 8-9, 35 to 10 and 54 to
    // 11; the highest index read is 54, so at least 55 points are needed.
    for(int i=11;i<17;i++){
      // Example: point (600,50), center (320,240), object at (10,5) and size (640,480) give x =
      // 270/640 ≈ 0.422 and y = -(50+240+5)/480 ≈ -0.615.
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=45;i<47;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=29;i<31;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=35;i<36;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=54;i<55;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    return meshVertics;
  }

  public override Vector2[] GetUV(Texture rightBlushTexture){
    Vector2[] _uv=new Vector2[]{
      new Vector2(185,360),new Vector2(230,300),new Vector2(260,230),new Vector2(276,154),
      new Vector2(287,77),new Vector2(291,2),new Vector2(184,10),new Vector2(152,22),
      new Vector2(2,93),new Vector2(1,145),new Vector2(50,190),new Vector2(105,300)
    };
    
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      // On a 512x512 texture, (291,2) gives about (0.568, 0.996); because no scale factor is
      // applied, larger textures shrink these UVs.
      uv[i] = new Vector2(_uv[i].x / rightBlushTexture.width,1-(_uv[i].y) / rightBlushTexture.height);
    }

    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{0,11,1, 1,11,10, 1,10,2, 2,10,9, 2,9,3, 3,9,8, 3,8,4, 4,8,7, 4,7,5, 5,7,6 };
  }
}
