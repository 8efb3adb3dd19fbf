/*
 * Base for model-bound UI views. SetModel binds a model once, wraps Render in an Atom reaction and
 * runs the Activate hook; ResetModel runs Deactivate and unbinds. Rendering goes through that
 * reaction on binding when the object is active, and again on each enable while a model is bound;
 * disabling unlinks it.
 */
using System;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.views
{
  public abstract class LegacyUIView<TModel> : UIBehaviour, IView<TModel>
  {
    [SerializeField] Vector2 m_position;

    bool m_hasModel;
    TModel m_model;
    Atom<object> m_render;
    RectTransform m_rect;

    public TModel model
    {
      get { return m_model; }
    }

    public RectTransform rectTransform
    {
      get
      {
        // Cached on first use; if the transform is not a RectTransform the cast yields null and
        // the lookup repeats on every call.
        if (m_rect == null)
          m_rect = base.transform as RectTransform;
        return m_rect;
      }
    }

    public void SetModel(TModel model)
    {
      if (model == null)
        throw new ArgumentNullException("model");
      // A second SetModel without a ResetModel in between throws.
      if (m_hasModel)
        throw new Exception(string.Format("Trying to set model {0} to already used view {1}", model.GetType().Name, GetType().Name));

      m_hasModel = true;
      m_model = model;
      m_render = Atom.Reaction(Render);
      // Activate runs before the first render, so subclasses can prepare state that Render reads,
      // such as child view models.
      Activate();
      if (isActiveAndEnabled && gameObject.activeSelf)
      {
        RenderInternal();
      }
    }

    public void ResetModel()
    {
      if (!m_hasModel)
        return;
      // Deactivate runs while the model is still set, so overrides can still use it.
      Deactivate();
      m_hasModel = false;
      m_render.Unlink();
      m_model = default(TModel);
      m_render = null;
    }

    void RenderInternal()
    {
      m_render.Update(false);
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      if (m_render != null)
        RenderInternal();
      // A zero position means none is set; any other value is re-applied on every enable.
      if(m_position != Vector2.zero)
        rectTransform.anchoredPosition = m_position;
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      if (m_render != null)
        m_render.Unlink();
    }

    protected virtual void Render() { }
    protected virtual void Activate() { }
    protected virtual void Deactivate() { }

    GameObject IView.gameObject
    {
      get { return gameObject; }
    }
  }
}
