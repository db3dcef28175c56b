/*
 * Plays each listed sprite animator in turn, pausing between them, then waits and repeats the
 * cycle indefinitely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterFlow : MonoBehaviour 
{
	public List<tk2dSpriteAnimator> anims;
	public float delay = 5f;
	public float objDelay = 0.2f;

	void Start()
	{
		StartCoroutine(Run());
	}

	private IEnumerator Run()
	{
		while(true)
		{
			for(int i = 0; i < anims.Count; i++)
			{
				anims[i].Play();
				yield return new WaitForSeconds(objDelay);
			}

			// With three animators and default delays, one cycle lasts 3 × 0.2 + 5 = 5.6 seconds.
			yield return new WaitForSeconds(delay);
		}
	}
}
