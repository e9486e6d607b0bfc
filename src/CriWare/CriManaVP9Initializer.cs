/*
 * A Unity component whose Awake and OnEnable hooks have empty bodies.
 */
namespace CriWare {
    public class CriManaVP9Initializer : UnityEngine.MonoBehaviour {
        private void Awake() { }
        void OnEnable() { }
    }
}
