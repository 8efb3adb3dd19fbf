/*
 * Unity entry point that sets up the loops and creates the App on Awake. It then forwards each
 * FixedUpdate, Update and LateUpdate to EngineLoopManager for the matching loop.
 */
using UnityEngine;
using OEPFramework;
using CodeWriter.Unity;
using CodeWriter.Async;
namespace Assets.game.app {
  public class GameLoop : MonoBehaviour {
    void Awake() {
      Loops.Setup();
      new App();
    }
    void FixedUpdate() {
      EngineLoopManager.Execute(Loops.FIXED_UPDATE);
    }
    void Update() {
      EngineLoopManager.Execute(Loops.UPDATE);
    }
    void LateUpdate() {
      EngineLoopManager.Execute(Loops.LATE_UPDATE);
    }
    void OnApplicationPause(bool pauseStatus) {
    }
    void OnApplicationQuit() {
    }
  }
}
