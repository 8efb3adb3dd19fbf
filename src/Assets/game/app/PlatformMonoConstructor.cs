/*
 * On Awake, creates one GameObject per listed component type, then destroys its own object.
 */
using System;
using UnityEngine;

namespace game.app {
  public class PlatformMonoConstructor : MonoBehaviour {
    private readonly Type[] _androidTypes = new Type[] {
    };

    void Awake() {
      foreach (var t in _androidTypes) {
        new GameObject(t.Name, t);
      }
      Destroy(gameObject);
    }
  }
}
