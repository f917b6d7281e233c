/*
 * Builds a single left-cheek mesh of 12 vertices: GetVertices turns chosen landmark points into
 * positions relative to the mesh object, GetUV maps 12 fixed pixel positions into texture space,
 * and GetTriangles joins the first six vertices to the last six with 10 triangles.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeftBlushTextureMappingHelper : TextureMappingHelper {
  /// <summary>
  /// Assigned only in the constructor; its position is taken out of every landmark so the vertices
  /// sit relative to this object.
  /// </summary>
  private GameObject meshObject;

  public LeftBlushTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    List<Vector3> meshVertics=new List<Vector3>();
    for(int i=0;i<6;i++){
      // Example: point (480,100), center (320,240), object at the origin and size (640,480) give x
      // = 160/640 = 0.25 and y = -(100+240)/480 ≈ -0.708; negating y flips the vertical axis.
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    // The following loops each append one landmark or a short run in a fixed order: 48, then 31
    // down to 29, then 41, then 36. This fixes vertex indices 6 to 11 as used by GetTriangles.
    for(int i=48;i<=48;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=31;i>=29;i--){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=41;i<=41;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    for(int i=36;i<=36;i++){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;x *= 1;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    return meshVertics;
  }

  public override Vector2[] GetUV(Texture leftBlushTexture){
    Vector2[] _uv=new Vector2[]{new Vector2(8,2),new Vector2(3,75),
      new Vector2(14,152),new Vector2(27,227),new Vector2(48,302),new Vector2(90,362),
      new Vector2(189,314),new Vector2(229,201),new Vector2(292,159),new Vector2(294,108),new Vector2(136,29),new Vector2(110,13),
    };
    // Pixels are divided by the texture size with no scale factor, so the UVs change with
    // resolution; on a 512x512 texture, (110,13) becomes about (0.215, 0.975).
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      uv[i] = new Vector2(_uv[i].x / leftBlushTexture.width,1-(_uv[i].y) / leftBlushTexture.height);
    }

    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{0,11,1, 1,11,10, 1,10,2, 2,10,9, 2,9,3, 3,9,8, 3,8,4, 4,8,7, 4,7,5, 5,7,6 };
  }
}
