/*
 * Non-generic UnityEvent subclasses for bool and int, which Unity can serialize.
 */
using System;
using UnityEngine.Events;

namespace Assets.game.views
{
  [Serializable]
  public class UnityBoolEvent : UnityEvent<bool>
  {
  }

  [Serializable]
  public class UnityIntEvent : UnityEvent<int>
  {
  }
}
