using DlibFaceLandmarkDetector;
using OpenCVForUnity;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DlibFaceLandmarkDetectorProject
{
    /// <summary>
    /// The face-filter camera: every new camera frame is shown on the quad this script sits on
    /// (beside its WebCamTextureToMatHelper) and handed to the face landmark detector, and the
    /// make-up parts, the headwear and the nose are mapped onto the face found in it.
    /// </summary>
    public class WebCamTextureToMatScene : MonoBehaviour
    {
        /// <summary>
        /// The parts' mesh objects (MeshFilter and MeshRenderer): children of the quad with unit
        /// scale, so that a vertex from the mapping helpers lands on its landmark in the frame.
        /// </summary>
        public GameObject eyeShadowMeshObj;
        public GameObject blushMeshObj;
        public GameObject lipsMeshObj;
        public GameObject noseMeshObj;
        /// <summary>
        /// The headwear's and the nose's SpriteRenderer objects, outside the quad.
        /// </summary>
        public GameObject headSpriteObj;
        public GameObject noseSpriteObj;

        /// <summary>
        /// Each part's item: 0 is none and n > 0 is the built-in art names[n - 1].
        /// </summary>
        protected int headTextureIndex;
        protected int lipsTextureIndex;
        protected int blushTextureIndex;
        protected int noseTextureIndex;
        protected int eyeShadowTextureIndex;

        /// <summary>
        /// Each part's built-in art under Resources mask/BuildIn2, one name per built-in item.
        /// </summary>
        protected string[] headTextureNames = new string[] { "head_1", "head_2", "head_3" };
        protected string[] lipsTextureNames = new string[] { "lips_1", "lips_2", "lips_3" };
        protected string[] blushTextureNames = new string[] { "blush_1", "blush_2", "blush_3" };
        protected string[] noseTextureNames = new string[] { "nose_1", "nose_2", "nose_3" };
        protected string[] eyeShadowTextureNames = new string[] { "eyeshadow_1", "eyeshadow_2", "eyeshadow_3" };

        /// <summary>
        /// Ready-made headwear sprites by art name; a derived scene uses them instead of building one.
        /// </summary>
        protected Dictionary<string, Sprite> headSprites = new Dictionary<string, Sprite>();

        protected WebCamTextureToMatHelper webCamTextureToMatHelper;
        private FaceLandmarkDetector faceLandmarkDetector;
        private Texture2D texture;
        private TextureMappingHelper eyeShadowHelper;
        private TextureMappingHelper blushHelper;
        private TextureMappingHelper lipsHelper;
        private TextureMappingHelper noseHelper;

        protected virtual void Start()
        {
            // The face model is the file Home's download leaves in persistentDataPath.
            string modelPath = Application.persistentDataPath + "/shape_predictor_68_face_landmarks.dat";
            if (File.Exists(modelPath))
            {
                faceLandmarkDetector = new FaceLandmarkDetector(modelPath);
            }
            else
            {
                Debug.LogError("shape predictor file does not exist: " + modelPath);
            }
            eyeShadowHelper = new EyeShadowTextureMappingHelper(eyeShadowMeshObj);
            blushHelper = new BlushTextureMappingHelper(blushMeshObj);
            lipsHelper = new LipsTextureMappingHelper(lipsMeshObj);
            noseHelper = new NoseTextureMappingHelper(noseMeshObj);
            webCamTextureToMatHelper = gameObject.GetComponent<WebCamTextureToMatHelper>();
            webCamTextureToMatHelper.Init(null, webCamTextureToMatHelper.requestWidth, webCamTextureToMatHelper.requestHeight, webCamTextureToMatHelper.requestIsFrontFacing);
        }

        void Update()
        {
            if (!webCamTextureToMatHelper.isPlaying() || !webCamTextureToMatHelper.didUpdateThisFrame())
            {
                return;
            }
            Mat rgbaMat = webCamTextureToMatHelper.GetMat();
            int width = rgbaMat.width(), height = rgbaMat.height();
            if (texture == null || texture.width != width || texture.height != height)
            {
                // The quad is the frame's size, one unit a pixel, and the camera shows all of it.
                texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
                gameObject.GetComponent<Renderer>().material.mainTexture = texture;
                transform.localScale = new Vector3(width, height, 1);
                Camera.main.orthographicSize = Mathf.Max(height, (float)width * Screen.height / Screen.width) / 2f;
            }

            List<UnityEngine.Rect> faces = new List<UnityEngine.Rect>();
            if (faceLandmarkDetector != null)
            {
                OpenCVForUnityUtils.SetImage(faceLandmarkDetector, rgbaMat);
                faces = faceLandmarkDetector.Detect();
            }
            if (faces.Count > 0)
            {
                List<Vector2> points = faceLandmarkDetector.DetectLandmark(faces[0]);
                faceDetected();
                // The helpers' formula takes the centre with y negated: the frame's rows grow downward.
                Vector2 center = new Vector2(width / 2f, -height / 2f);
                Vector2 size = new Vector2(width, height);
                eyeShadowHelper.UpdateMesh(eyeShadowMeshObj, points, center, size, getEyeShadowTexture());
                blushHelper.UpdateMesh(blushMeshObj, points, center, size, getBlushTexture());
                lipsHelper.UpdateMesh(lipsMeshObj, points, center, size, getLipsTexture());
                noseHelper.UpdateMesh(noseMeshObj, points, center, size, getNoseTexture());
                placeSprite(headSpriteObj, getHeadSprite(), points, 27);
                placeSprite(noseSpriteObj, getNoseSprite(), points, 30);
            }
            else
            {
                askforFace();
                foreach (GameObject part in new GameObject[] { eyeShadowMeshObj, blushMeshObj, lipsMeshObj, noseMeshObj, headSpriteObj, noseSpriteObj })
                {
                    part.SetActive(false);
                }
            }
            OpenCVForUnity.Utils.matToTexture2D(rgbaMat, texture);
        }

        /// <summary>
        /// Puts the sprite's pivot on the landmark (27: between the eyes, 30: the nose tip) and scales
        /// it as the UV code reads the art: drawn for a face 512 pixels wide from jaw point 0 to 16.
        /// </summary>
        void placeSprite(GameObject obj, Sprite sprite, List<Vector2> points, int anchor)
        {
            obj.SetActive(sprite != null);
            if (sprite == null)
            {
                return;
            }
            obj.GetComponent<SpriteRenderer>().sprite = sprite;
            Vector3 position = frameToWorld(points[anchor]);
            position.z = obj.transform.position.z;
            obj.transform.position = position;
            float scale = Vector3.Distance(frameToWorld(points[0]), frameToWorld(points[16])) * sprite.pixelsPerUnit / 512f;
            obj.transform.localScale = new Vector3(scale, scale, 1);
        }

        Vector3 frameToWorld(Vector2 point)
        {
            return transform.TransformPoint(new Vector3(point.x / texture.width - 0.5f, 0.5f - point.y / texture.height, 0));
        }

        protected virtual Texture getEyeShadowTexture() { return null; }
        protected virtual Texture getBlushTexture() { return null; }
        protected virtual Texture getLipsTexture() { return null; }
        protected virtual Texture getNoseTexture() { return null; }
        protected virtual Texture2D getHeadTexture() { return null; }
        protected virtual Sprite getHeadSprite() { return null; }
        protected virtual Sprite getNoseSprite() { return null; }

        /// <summary>
        /// Called every new frame in which no face is found.
        /// </summary>
        protected virtual void askforFace() { }

        /// <summary>
        /// Called every new frame in which a face is found.
        /// </summary>
        protected virtual void faceDetected() { }
    }
}
