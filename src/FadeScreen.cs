using System.Collections;
using UnityEngine;

/// <summary>
/// The screen transition: runs the cutoff of the material that SimpleBlit blits from covered to
/// clear.
/// </summary>
public class FadeScreen : MonoBehaviour
{
    public Material transitionMaterial;
    public float duration = 1f;

    public void BattleExitCut()
    {
        StopAllCoroutines();
        StartCoroutine(Cut());
    }

    private IEnumerator Cut()
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transitionMaterial.SetFloat("_Cutoff", 1 - t / duration);
            yield return null;
        }
        transitionMaterial.SetFloat("_Cutoff", 0);
    }
}
