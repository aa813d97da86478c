/*
 * Keeps a static reference to the most recently awakened instance; its Start and Update methods do
 * nothing.
 */
using UnityEngine;

namespace Controller {
    public class Player_C : MonoBehaviour {
        static Player_C instance;
        public static Player_C Instance { get { return instance; } }

        private void Awake() {
            instance = this;
        }

        private void Start() { }

        // Update is called once per frame
        private void Update() {

        }
    }
}
