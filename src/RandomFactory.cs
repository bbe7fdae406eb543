/*
 * Get returns null outside the index range, so GetRandom gives null when Objects is empty.
 */
using UnityEngine;

public class RandomFactory {
  public GameObject[] Objects;

	public GameObject Get(int i) {
		if (i >= 0 && i < Objects.Length)
			return Objects[i];
		else
			return null;
  }
	public GameObject GetRandom() {
		return Get(Random.Range(0, Objects.Length));
	}
}
