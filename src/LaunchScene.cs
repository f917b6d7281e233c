/*
 * Opens the home scene five seconds after PluginManager's network-check callback fires, whatever
 * message it carries; each callback starts its own delayed open.
 */
using System.Collections;
using UnityEngine;

public class LaunchScene : MonoBehaviour
{
   
    private IEnumerator Start()
    {
        PluginManager.Instance.AddNetworkCheckCallBack((msg) =>
        {
            StartCoroutine(Next());
        });
        yield return new WaitForSeconds(5f);
    }


     private IEnumerator Next()
    {
        yield return new WaitForSeconds(5);
        UIManager.OpenHomeScene(0,true,true);
    }

    private void Update()
    {
    }

    [SerializeField] private GameObject _image;
}
