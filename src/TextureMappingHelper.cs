using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the helpers that map a face part's texture onto a mesh built from the 68 face landmarks.
/// </summary>
public abstract class TextureMappingHelper {
  protected GameObject meshObject;

  public abstract List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize);

  public abstract Vector2[] GetUV(Texture texture);

  public abstract int[] GetTriangles();

  /// <summary>
  /// One vertex per entry of indexes, from that landmark, by the same formula the Left* helpers
  /// write out: centred on the camera texture and relative to the mesh object, divided by the
  /// texture size, y flipped.
  /// </summary>
  protected List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize, int[] indexes){
    List<Vector3> meshVertics=new List<Vector3>();
    foreach(int i in indexes){
      float x = pointsInWebCamTexture[i].x - webCamTextureCenter.x - meshObject.transform.position.x;
      float y = pointsInWebCamTexture[i].y + webCamTextureCenter.y + meshObject.transform.position.y;
      x /= webCamTextureSize.x;
      y /= webCamTextureSize.y; y *= -1;
      meshVertics.Add(new Vector3(x,y,0));
    }
    return meshVertics;
  }

  /// <summary>
  /// Puts this part's mesh for the landmarks, with the texture, on its object (MeshFilter and
  /// Renderer), or hides the object when there is no texture. The object is passed in because some
  /// helpers keep it in a field of their own.
  /// </summary>
  public void UpdateMesh(GameObject partObject, List<Vector2> points, Vector2 center, Vector2 size, Texture texture){
    partObject.SetActive(texture != null);
    if(texture == null){
      return;
    }
    Mesh mesh = partObject.GetComponent<MeshFilter>().mesh;
    mesh.vertices = GetVertices(points, center, size).ToArray();
    mesh.uv = GetUV(texture);
    mesh.triangles = GetTriangles();
    mesh.RecalculateBounds();
    partObject.GetComponent<Renderer>().material.mainTexture = texture;
  }
}
