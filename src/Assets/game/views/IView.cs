/*
 * View contracts: scene objects and a model reset, a typed model with its setter, show and hide
 * that return futures, and a string key.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views
{
  public interface IView
  {
    GameObject gameObject { get; }
    RectTransform rectTransform { get; }
    void ResetModel();
  }

  public interface IView<T> : IView
  {
    T model { get; }
    void SetModel(T model);
  }

  public interface IAnimatedView : IView
  {
    Future Show();
    Future Hide();
  }

  public interface IHasKey
  {
    string key { get; }
  }
}
