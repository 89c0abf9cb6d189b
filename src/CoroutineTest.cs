/*
 * Prints Time.time around nested coroutines. Start runs FadeAndMoveAndShoot, which waits for Fade
 * (2 s) and then MoveAndShoot (3 s), and MoveAndShoot also waits for Shoot (1 s) only when ok is
 * true. The full sequence takes about 6 s with ok and 5 s plus a frame without.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest : MonoBehaviour {

public bool ok;
// Use this for initialization
	public void Start () {
		StartCoroutine(FadeAndMoveAndShoot());

	}
	
	IEnumerator FadeAndMoveAndShoot() {
	
		print("FadeAndMove Start: " + Time.time);
		yield return StartCoroutine(Fade());
		print("FadeAndMove Middle: " + Time.time);
		
		yield return StartCoroutine(MoveAndShoot());
		print("FadeAndMove End: " + Time.time);

	}
	
	IEnumerator Fade() {
		
		print("Fade Start: " + Time.time);

		yield return new WaitForSeconds(2.0f);
		
		print("Fade End: " + Time.time);

	}
	
	IEnumerator MoveAndShoot() {
		
		print("Move Start: " + Time.time);

		yield return new WaitForSeconds(3.0f);

		print("Move Middle: " + Time.time);
		
		if(ok){
			yield return StartCoroutine(Shoot());
		}else{
			// Without ok, this waits a single frame before "Move End".
			yield return null;
		}
		
		print("Move End: " + Time.time);
		
	}
	
	IEnumerator Shoot() {
		
		print("Shoot Start: " + Time.time);
		
		yield return new WaitForSeconds(1.0f);
		
		print("Shoot End: " + Time.time);
		
	}
}
