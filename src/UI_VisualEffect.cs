/*
 * Nests in UI_VisualEffect a private holder grouping a Java class, a Java object and a method
 * name.
 */
using UnityEngine;

public partial class UI_VisualEffect : MonoBehaviour {

    private sealed class AndroidCallbackContext {
        public AndroidJavaClass javaClass;

        public AndroidJavaObject javaObject;

        public string methodName;
    }
}
