using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start also runs in the editor because of this attribute.
/// </summary>
[ExecuteInEditMode]
public class test2 : MonoBehaviour {
    // Use this for initialization
    void Start() {

        // If either side is too small, both are reset, so 1024x400 becomes 800x450 windowed.
        if (Screen.width < 800 || Screen.height < 450) {
            Screen.SetResolution(800, 450, false);
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
