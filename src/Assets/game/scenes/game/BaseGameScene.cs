/*
 * Serves as the base for game scenes that build and tear down a playground. A playground is a
 * background view, a knife view parented under the background's knife slot, and a KnifeBodyView
 * component added to the knife, all fed by one game interactor. CreatePlayground sizes the
 * background for the full screen or one half depending on PlayerSide. DropPlayground disposes the
 * interactor's game when it is IDisposable, resets what CreatePlayground set and drops the views.
 * The scene hides the back button and tickets, shows gold, registers Update on construction, and
 * unregisters it and saves storage when dropped.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;
using Assets.game.scenes.commands;
using Assets.game.views.background;
using Assets.game.views.game;
using UnityEngine;
using OEPFramework;

namespace Assets.game.scenes.game
{
    internal abstract class BaseGameScene: AppSceneBase
    {
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();

        public enum PlayerSide
        {
            Full = 0,
            Left,
            Right,
        }
        protected virtual Playground CreatePlayground(IGameInteractor interactor, PlayerSide side)
        {
            IBackgroundModel backgroundModel = interactor.CreateBackgroundModel();
            BackgroundView backgroundView = UIViews.Resolve<BackgroundView, IBackgroundModel>(interactor.levelDef.prefab, backgroundModel, null);

            IKnifeModel model = interactor.CreateKnifeModel();
            KnifeView knifeView = UIViews.Resolve<KnifeView, IKnifeModel>(interactor.knifeDef.prefab, model, backgroundView.knifeParent.GetComponent<RectTransform>());
            knifeView.gameObject.SetActive(true);

            // Half-screen sides use a scale of 0.5 and a shift of plus or minus 0.5: Right gives
            // 0.5, Left gives -0.5, and Full keeps 1 and 0.
            backgroundView.SetScaleX(side == PlayerSide.Full ? 1.0f : 0.5f);
            backgroundView.SetPositionShift(side == PlayerSide.Full ? 0.0f : (side == PlayerSide.Right ? 0.5f : -0.5f));

            backgroundView.knifeRect = knifeView.rectTransform;
            // Deactivating and then reactivating the mask makes Unity run its disable and enable
            // callbacks again after knifeRect has been assigned.
            backgroundView.m_knifeMask.gameObject.SetActive(false);
            backgroundView.m_knifeMask.gameObject.SetActive(true);

            knifeView.customTrail = backgroundView.trail;
            knifeView.customTrailMinAngle = backgroundView.trailMinAngle;
            knifeView.customTrailMaxAngle = backgroundView.trailMaxAngle;

            IKnifeBodyViewModel knifeBodyModel = interactor.CreateKnifeBodyModel();
            Vector2 deviation = backgroundView.worldDeviation;
            
            // The body view is added as a component on the knife's own GameObject and set up with
            // the background's world deviation and the knife size.
            KnifeBodyView knifeBodyView = knifeView.gameObject.AddComponent<KnifeBodyView>();
            knifeBodyView.Init(knifeBodyModel, deviation, interactor.knifeDef.size);
            
            return new Playground(interactor, backgroundView, knifeView, knifeBodyView);
        }

        protected virtual void DropPlayground(Playground props)
        {
            IDisposable disposable = props.interactor.game as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            UnityEngine.Object.Destroy(props.knifeBodyView);
            // Puts back the background scale, shift and knifeRect that CreatePlayground changed.
            props.backgroundView.SetScaleX(1.0f);
            props.backgroundView.SetPositionShift(0.0f);
            props.backgroundView.knifeRect = null;

            props.knifeView.customTrail = null;
            props.knifeView.gameObject.SetActive(false);
            // Detaches the knife from the background's knife parent before the views are dropped.
            props.knifeView.transform.SetParent(null, false);

            props.knifeBodyView.Drop();
            props.backgroundView.Drop();
            props.knifeView.Drop();
        }

        protected override bool? backButtonVisible
        {
            get { return false; }
        }

        protected override bool? goldVisible
        {
            get { return true; }
        }

        protected override bool? ticketsVisible
        {
            get { return false; }
        }
        
        public BaseGameScene()
        {
            // Registers Update with the UPDATE loop; OnDrop removes it.
            LoopOn(Loops.UPDATE, Update);
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            LoopOff(Loops.UPDATE);
            // Local storage is saved every time the scene is dropped.
            m_storage.Save();
        }

        /// <summary>
        /// Empty here, so a back press does nothing unless a subclass overrides it.
        /// </summary>
        protected override void OnBack()
        {
        }

        /// <summary>
        /// Called through the UPDATE loop registered in the constructor; subclasses override it for
        /// per-frame work.
        /// </summary>
        protected virtual void Update()
        {
        }
    }
}
