using UnityEngine;
 
public class UI3DRotation : MonoBehaviour {
    private Transform trans;
 
    public float Speed = 30f;
 
    void Start() {
        trans = transform;      
    }
 
    // Update is called once per frame
    void Update () {
        // Speed is degrees per second around world Y; 30 turns fully every 12 seconds.
        trans.Rotate (0f, Speed * Time.deltaTime, 0f, Space.World);
    }
}
