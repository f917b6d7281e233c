/*
 * Builds an eye shadow mesh of four 12-vertex strips from face landmarks: GetVertices lists 48
 * landmark indices, GetUV gives 48 texture coordinates in the same grouping, and GetTriangles
 * fills each strip with 10 triangles over vertices 0-11, 12-23, 24-35 and 36-47.
 */
using System.Collections.Generic;
using UnityEngine;

public class EyeShadowTextureMappingHelper : TextureMappingHelper {

  public EyeShadowTextureMappingHelper(GameObject pMeshObject){
    meshObject = pMeshObject;
  }

  public override List<Vector3> GetVertices(List<Vector2> pointsInWebCamTexture, Vector2 webCamTextureCenter, Vector2 webCamTextureSize){
    // Neighbouring strips repeat landmarks 1, 36, 27, 42, 45, 15 and 30 with identical UV pixels,
    // so adjacent strips line up without sharing vertices; for example, landmark 27 is (295,110)
    // at entries 6 and 17. The highest index read is 47, so at least 48 points are needed.
    int[] faceIndexs=new int[]{0,17,18,19,20,21,27,39,38,37,36,1,1,36,41,40,39,27,28,29,30,31,3,2,22,23,24,25,26,16,15,
      45,44,43,42,27,27,42,47,46,45,15,14,13,35,30,29,28};
    return GetVertices(pointsInWebCamTexture,webCamTextureCenter,webCamTextureSize,faceIndexs);
  }

  public override Vector2[] GetUV(Texture eyeShadowTexture){
    Vector2[] _uv=new Vector2[]{new Vector2(6,105),new Vector2(61,43),new Vector2(102,12),new Vector2(150,2),new Vector2(201,13),new Vector2(249,36),new Vector2(295,110),
                                new Vector2(212,126),new Vector2(179,98),new Vector2(140,92),new Vector2(107,116),new Vector2(3,179),

                                new Vector2(3,179),new Vector2(107,116),
                                new Vector2(135,135),new Vector2(175,132),new Vector2(212,126),
                                new Vector2(295,110),new Vector2(293,160),new Vector2(292,211),
                                new Vector2(291,261),new Vector2(227,304),new Vector2(23,332),
                                new Vector2(12,255),

                                new Vector2(340,33),new Vector2(389,13),new Vector2(440,6),new Vector2(491,18),new Vector2(524,54),new Vector2(584,118),new Vector2(580,194),
                                new Vector2(475,124),new Vector2(441,105),new Vector2(403,105),new Vector2(369,135),new Vector2(295,107),

                                new Vector2(295,107),new Vector2(369,135),
                                new Vector2(405,138),new Vector2(443,139),new Vector2(475,124),
                                new Vector2(580,194),new Vector2(567,269),new Vector2(552,344),
                                new Vector2(342,307),new Vector2(291,261),new Vector2(292,211),new Vector2(293,160),

    };
    // Multiplying by width/512 here and dividing by width below cancel out, so each u equals pixel
    // x times 0.8752137/512 at any resolution; v divides by height, so it is
    // resolution-independent only for square textures.
    float scale = 0.8752137f;
    scale *= eyeShadowTexture.width / 512f;
    Vector2[] uv=new Vector2[_uv.Length];
    for(int i=0;i<_uv.Length;i++){
      _uv[i] *= scale;
      uv[i] = new Vector2(_uv[i].x/ eyeShadowTexture.width,1-(_uv[i].y) / eyeShadowTexture.height);
    }

    return uv;
  }

  public override int[] GetTriangles(){
    return new int[]{ 0,1,11, 11,1,10, 10,1,2, 10,2,9, 2,3,9, 9,3,8, 8,3,4, 8,4,7, 7,4,5, 7,5,6,
                      12,13,23, 23,13,22, 22,13,14, 22,14,21, 14,15,21, 21,15,20, 20,15,16, 20,16,19, 19,16,17, 19,17,18,
                      24,25,35, 35,25,34, 34,25,26, 34,26,33, 26,27,33, 33,27,32, 32,27,28, 32,28,31, 31,28,29,31,29,30,
                      36,37,47, 47,37,46, 46,37,38, 46,38,45, 38,39,45, 45,39,44, 44,39,40, 44,40,43, 43,40,41, 43,41,42
    };
  }
}
