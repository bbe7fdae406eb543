/*
 * Counts pickups. Start counts the objects tagged ObjectTag, and each collision with one spawns
 * the optional Explosion, increments CurrentCount and destroys it. Update shows the tally and
 * switches the interface to Win once the count is reached.
 */
using UnityEngine;

public class Collectioner : MonoBehaviour {

    public GameObject Explosion;
    public string ObjectTag;
    public bool ShowInfo;
    public int TotalCount;
    public int CurrentCount;

    private void Start () {
        // Counted only once, so tagged objects created later do not raise the total.
        TotalCount = GameObject.FindGameObjectsWithTag(ObjectTag).Length;
    }

    private void Update() {
        if (ShowInfo) {
            UserInterface.Instance.LeftUpText = CurrentCount+"/"+TotalCount;
        }

        if (CurrentCount >= TotalCount && UserInterface.Instance.Mode != InterfaceMode.Win) {
            UserInterface.Instance.Mode = InterfaceMode.Win;
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.tag == ObjectTag) {
            if (Explosion != null) {
                Instantiate(Explosion,other.transform.position,other.transform.rotation);
            }
            CurrentCount++;
            Destroy(other.gameObject);
        }
    }
}
