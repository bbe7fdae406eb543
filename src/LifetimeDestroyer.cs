/*
 * Destroys its GameObject once the time accumulated in Update exceeds LifeTime seconds.
 */
using UnityEngine;

public class LifetimeDestroyer : MonoBehaviour {

    public float LifeTime;
    private float timer;

    private void Start () {
        
    }
	
	private void Update () {
	    if (timer > LifeTime) {
            Destroy(gameObject);
        } else {
            timer += Time.deltaTime;
        }
	}
}
