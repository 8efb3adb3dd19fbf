using System;

namespace Assets.game.views
{
  // Marks a serialized field that the designer must wire.
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class NotNullAttribute : Attribute
  {
  }
}
