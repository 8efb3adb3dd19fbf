/*
 * Builds the view model for the collection screen, which has three pages: owned and unowned
 * knives, owned and unowned levels, and knife sets. Each page is a list of panels, and each panel
 * holds item models. Lists, counts and titles are Atom.Func wrappers that compute from account
 * state, the repositories and the knife-set interactor. Pages, panels and item models are obtained
 * through Cached, keyed by a cache name and, for models built per definition, by that definition.
 * The constructor builds the derived knife and level atoms first, then creates the view and
 * selects a tab, and may then start the grab-knife-set tutorial on the sets tab. Item clicks lead
 * to activation commands, the knife details screen, or the buy flow, which reports to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.interactors;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.model.level;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.scenes.knifeDetails;
using Assets.game.logic.tutorial;
using Assets.game.views;
using Assets.game.views.collection;
using Assets.game.views.tutorialMask;
using UnityEngine;

namespace Assets.game.scenes.collection
{
    internal class CollectionScene : SingleViewScene<CollectionView, ICollectionViewModel>
    {
        /// <summary>
        /// Services are resolved from Locator when the fields are initialized, so they are ready
        /// before the constructor body runs.
        /// </summary>
        private readonly KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<KnifeSetsRepo>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly KnifeSetsInteractor m_knifeSetsInteractor = Locator.Resolve<KnifeSetsInteractor>();
        private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
        private readonly PriceHelper m_priceHelper = new PriceHelper();
        /// <summary>
        /// Keys the account owns, in reverse of the account's order, mapped to their knife
        /// definitions.
        /// </summary>
        private IAtom<IEnumerable<KnifeDef>> m_revealedKnives;
        /// <summary>
        /// Repository knives that are marked visible in the collection and that the account does
        /// not own.
        /// </summary>
        private IAtom<IEnumerable<KnifeDef>> m_hiddenKnives;
        /// <summary>
        /// Owned knives first, then hidden ones; Union drops duplicates. ShowKnifeInAll indexes
        /// into this order.
        /// </summary>
        private IAtom<IEnumerable<KnifeDef>> m_allKnives;
        /// <summary>
        /// Owned levels in reverse of the account's order, mapped to level definitions.
        /// </summary>
        private IAtom<IEnumerable<LevelDef>> m_revealedLevels;
        /// <summary>
        /// Every repository level the account does not own; levels have no visibility filter,
        /// unlike knives.
        /// </summary>
        private IAtom<IEnumerable<LevelDef>> m_hiddenLevels;

        /// <summary>
        /// Stays null unless the constructor's tutorial condition holds; OnBack checks it for null.
        /// </summary>
        private TutorialMaskView m_tutorialMaskView;

        /// <summary>
        /// tab selects the initial page, and a value of 2 is also the only tab on which the
        /// grab-set tutorial can start.
        /// </summary>
        public CollectionScene(int tab)
        {
            m_priceHelper = new PriceHelper();

            m_revealedKnives = Atom.Func(() => m_account.knives.value.Reverse().Select(o => m_knivesRepo.GetKnife(o)));
            m_hiddenKnives = Atom.Func(() => m_knivesRepo.GetKnives().Where(o => o.visibleInCollection).Where(o => !m_account.HasKnife(o.key)));
            // The union reads the two atoms above, so they must be assigned first.
            m_allKnives = Atom.Func(() => m_revealedKnives.value.Union(m_hiddenKnives.value));

            m_revealedLevels = Atom.Func(() => m_account.levels.value.Reverse().Select(o => m_levelsRepo.GetLevel(o)));
            m_hiddenLevels = Atom.Func(() => m_levelsRepo.GetLevels().Where(o => !m_account.HasLevel(o.key)));

            // The derived atoms are assigned above because the model's functions read them.
            CreateView(Defines.UI.Collection, CreateCollectionModel());
            // The tab is set only after CreateView, because view comes from that call.
            view.SetTab(tab);

            // The tutorial starts only when all of these hold: the tab is 2, set "set00" is
            // collected but its award is not yet grabbed, the SpinRoulette step is completed, and
            // the GrabKnifeSet step is not. If any one fails, no mask is created.
            if (tab == 2 && m_knifeSetsInteractor.IsCollected("set00").value && !m_knifeSetsInteractor.IsGrabbed("set00").value && m_tutorial.Get(Defines.Tutorial.SpinRoulette).completed && !m_tutorial.Get(Defines.Tutorial.GrabKnifeSet).completed)
            {
                TutorialMaskViewModel tutorialMaskViewModel = new TutorialMaskViewModel();
                // When the mask finishes, the GrabKnifeSet step is marked complete and its
                // Completed state is logged, so this branch is not taken on later visits.
                tutorialMaskViewModel.onCompleted += () =>
                {
                    m_tutorial.Get(Defines.Tutorial.GrabKnifeSet).Complete();
                    m_analytics.TutorialUpdate(Defines.Tutorial.GrabKnifeSet, TutorialStepState.Completed);
                };
                // Takes the "collectionGrabSet" mask from the shared tutorial collection view and
                // gives it its own model, so the completion handler above is wired in.
                m_tutorialMaskView = UIViews.Resolve<TutorialMaskCollectionView, ITutorialMaskCollectionViewModel>(Defines.UI.Tutorial, TutorialMaskCollectionViewModel.Instance).GetView("collectionGrabSet");
                m_tutorialMaskView.SetModel(tutorialMaskViewModel);

                // Casts the third item of the first set panel to a bonus model. Each set panel
                // lists its knives first and its award item last, so index 2 is the award item
                // only when the first panel's set has exactly two knives. Collected but ungrabbed
                // sets sort first, so the first panel is a collected, ungrabbed set, and with
                // "set00" in that state it is the intended target.
                CollectionBonusViewModel bonusModel = (CollectionBonusViewModel)view.model.sets.panels.value[0].items.value[2];
                // The mask cannot target the grab button until the bonus panel's view exists, so
                // the targeting and display happen in the construct callback.
                bonusModel.OnConstruct = (panel) =>
                {
                    CollectionBonusView bonusView = (CollectionBonusView)panel;
                    m_tutorialMaskView.SetTargetBtn(bonusView.m_grabButton);
                    m_tutorialMaskView.ShowAndHideAfterComplete();
                };

                // Started is reported when the mask is set up, before the panel view is
                // constructed.
                m_analytics.TutorialUpdate(Defines.Tutorial.GrabKnifeSet, TutorialStepState.Started);
            }
        }

        protected override bool? backButtonVisible
        {
            get
            {
                return true;
            }
        }

        protected override bool? ticketsVisible
        {
            get
            {
                return true;
            }
        }

        protected override bool? goldVisible
        {
            get
            {
                return true;
            }
        }

        protected override void OnDrop()
        {
            m_tutorialMaskView.HideAndDrop();

            base.OnDrop();
        }

        /// <summary>
        /// Back is ignored while a tutorial mask exists and is unfinished. When no tutorial
        /// started, the field is null and back proceeds.
        /// </summary>
        protected override void OnBack()
        {
            if (m_tutorialMaskView != null && !m_tutorialMaskView.completed)
                return;

            base.OnBack();
        }

        private ICollectionViewModel CreateCollectionModel()
        {
            // Count atoms for new levels and knives feed the tab badges below through
            // LocalizeCounter.
            IAtom<int> newLevelsCount = Atom.Func(() => (m_account.GetNewLevels()));
            IAtom<int> newKnivesCount = Atom.Func(() => (m_account.GetNewKnives()));

            return new CollectionViewModel
            {
                knives = CreateKnivesListPageModel(),
                levels = CreateLevelsPageModel(),
                sets = CreateKnivesSetsPageModel(),
                newKnives = Atom.Func(() => (LocalizeCounter(newKnivesCount.value))),
                newKnifeSets = Atom.Func(() => (LocalizeCounter(m_knifeSetsInteractor.newKnifeSets.value))),
                newLevels = Atom.Func(() => (LocalizeCounter(newLevelsCount.value))),
            };
        }

        /// <summary>
        /// The page shows two panels when any hidden knife exists and only the owned panel
        /// otherwise. Each time the atom recomputes, the panel models are fetched again through
        /// Cached.
        /// </summary>
        private ICollectionKnivesViewModel CreateKnivesListPageModel()
        {
            return Cached(
                "knivesListPageModelCache",
                () => (new CollectionKnivesViewModel
                {
                    panels = Atom.Func(() => m_hiddenKnives.value.Any() ? new ICollectionPanelViewModel[] { CreateRevealedKnivesPanelModel(), CreateHiddenKnivesPanelModel()} : new ICollectionPanelViewModel[] { CreateRevealedKnivesPanelModel()})
                })
            );
        }

        /// <summary>
        /// Same layout as the knives page: the hidden panel is added only while some level is
        /// unowned.
        /// </summary>
        private ICollectionLevelsViewModel CreateLevelsPageModel()
        {
            return Cached(
                "levelsPageModelCache",
                () => (new CollectionLevelsViewModel
                   {
                       panels = Atom.Func(() => m_hiddenLevels.value.Any() ? new ICollectionPanelViewModel[] { CreateRevealedLevelsPanelModel(), CreateHiddenLevelsPanelModel() } : new ICollectionPanelViewModel[] { CreateRevealedLevelsPanelModel() })
                   })
            );
        }

        /// <summary>
        /// Panel of owned levels. Its revealed flag is a constant true.
        /// </summary>
        private ICollectionPanelViewModel CreateRevealedLevelsPanelModel()
        {
            return Cached(
                "revealedLevelsPanelModelCache",
                () => (new CollectionPanelViewModel
                {
                    key = "REVEALED LEVELS",
                    title = Atom.Func(() => (Localization.Localize("COLLECTION_YOUR_LEVELS"))),
                    revealed = Atom.Value(true),
                    revealedTitle = Atom.Func(() =>
                    {
                        // Progress text, for example 3 owned of 10 repository levels, gives found
                        // 3 and total 10.
                        int revealed = m_revealedLevels.value.Count();
                        int total = m_levelsRepo.GetLevels().Length;
                        return (Localization.Localize("COLLECTION_FOUND_PROGRESS", "found", revealed, "total", total));
                    }),
                    items = Atom.Func(() => (m_revealedLevels.value.Select(l => CreateLevelModel(l)).ToArray())),
                })
            );
        }

        /// <summary>
        /// Panel of unowned levels, with a constant false revealed flag and an empty progress line.
        /// </summary>
        private ICollectionPanelViewModel CreateHiddenLevelsPanelModel()
        {
            return Cached(
                "hiddenLevelsPanelModelCache",
                () => (new CollectionPanelViewModel
                {
                    key = "HIDDEN LEVELS",
                    title = Atom.Func(() => (Localization.Localize("LEVELS_TO_BE_FOUND"))),
                    revealed = Atom.Value(false),
                    revealedTitle = Atom.Func(() => (string.Empty)),
                    items = Atom.Func(() => (m_hiddenLevels.value.Select(l => CreateLevelModel(l)).ToArray())),
                })
            );
        }

        /// <summary>
        /// One panel per knife set, in the order of the sort key below. OrderBy is stable, so sets
        /// with equal keys keep the repository order.
        /// </summary>
        private ICollectionSetsViewModel CreateKnivesSetsPageModel()
        {
            return Cached(
                "knivesSetsPageModelCache",
                () => (new CollectionSetsViewModel
                {
                    panels = Atom.Func(() =>
                        (
                            m_knifeSetsRepo.GetKnifeSets()
                                .OrderBy(s =>
                                {
                                    // Sets whose award has been grabbed get key 1000, which places
                                    // them after any set still sorted by missing knives.
                                    if (m_knifeSetsInteractor.IsGrabbed(s).value)
                                    {
                                        // -> set claimed
                                        return 1000;
                                    }

                                    // Sets that are collected but not yet grabbed get key -1,
                                    // which places them before every set ranked by a missing count
                                    // of zero or more.
                                    if (m_knifeSetsInteractor.IsCollected(s).value)
                                    {
                                        // -> set has unlocked award -> place first
                                        return -1;
                                    }

                                    // -> other ordered by amount of knives still missing
                                    return s.knives.Length - s.knives.Count(o => m_account.HasKnife(o));
                                })
                                .Select
                                (
                                    s => CreateSetPanelModel(s)
                                )
                                .ToArray()
                        )
                    )
                })
            );
        }

        /// <summary>
        /// Panel of owned knives, with detail views that open over the full owned-then-hidden list.
        /// </summary>
        private ICollectionPanelViewModel CreateRevealedKnivesPanelModel()
        {
            return Cached(
                "revealedKnivesPanelModelCache",
                () => (new CollectionPanelViewModel
                {
                    key = "REVEALED KNIVES",
                    title = Atom.Func(() => (Localization.Localize("COLLETION_YOUR_KNIVES"))),
                    revealed = Atom.Func(() => true),
                    revealedTitle = Atom.Func(() =>
                    {
                        // The found count is the length of the account's knife list. The total
                        // counts every repository knife, including those not visible in the
                        // collection, so it can exceed the revealed plus hidden panel sizes.
                        int revealed = m_account.knives.value.Length;
                        int total = m_knivesRepo.GetKnives().Length;
                        return (Localization.Localize("COLLECTION_FOUND_PROGRESS", "found", revealed, "total", total));
                    }),
                    items = Atom.Func(() => m_revealedKnives.value.Select(def => CreateListKnifeItemModel(def)).ToArray())
                })
            );
        }

        /// <summary>
        /// Panel of unowned knives that are visible in the collection.
        /// </summary>
        private ICollectionPanelViewModel CreateHiddenKnivesPanelModel()
        {
            return Cached(
                "hiddenKnivesPanelModelCache",
                () => (new CollectionPanelViewModel
                {
                    key = "HIDDEN KNIVES",
                    title = Atom.Func(() => (Localization.Localize("TO_BE_FOUND"))),
                    revealed = Atom.Func(() => false),
                    revealedTitle = Atom.Func(() =>
                    {
                        // Only the Common, Rare and Epic rarities are counted, and each rarity
                        // filters the hidden list separately.
                        int common = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Common).Count();
                        int rare = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Rare).Count();
                        int epic = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Epic).Count();
                        return (Localization.Localize("TO_BE_FOUND_KNIVES", "common", common, "rare", rare, "epic", epic));
                    }),
                    items = Atom.Func(() =>
                        m_hiddenKnives.value.OrderByDescending(def => def.price.type == PriceType.Ad ? 1 : 0)
                        .Select(def => CreateListKnifeItemModel(def))
                        .ToArray()
                    ),
                })
            );
        }

        /// <summary>
        /// Panel for one set: the set's knives in set order, then a single award item. The award
        /// item is the unlocked version once the award is grabbed and the locked bonus before that.
        /// </summary>
        private ICollectionPanelViewModel CreateSetPanelModel(KnifeSetDef knifeSetDef)
        {
            return Cached(
                "knivesSetsModelsCache",
                knifeSetDef,
                (def) =>
                {
                    // Owned knives of this set. revealedTitle reads this only while the set is not
                    // collected.
                    IAtom<int> revealedCount = Atom.Func(() => (def.knives.Count(o => m_account.HasKnife(o))));
                    IAtom<int> totalCount = Atom.Func(() => def.knives.Length);

                    return new CollectionPanelViewModel
                    {
                        key = "KNIVES SET " + def.name,
                        title = Atom.Func(() => (Localization.Localize(def.name))),
                        revealed = Atom.Func(() => m_knifeSetsInteractor.IsGrabbed(def.key).value),
                        revealedTitle = Atom.Func(() =>
                         {
                             bool isCollected = m_knifeSetsInteractor.IsCollected(def.key).value;
                             // A collected set shows the plain "found" text. Otherwise it shows
                             // progress, for example found 2 of total 4.
                             return isCollected ?
                                 Localization.Localize("COLLECTION_FOUND") :
                                 Localization.Localize("COLLECTION_FOUND_PROGRESS", "found", revealedCount.value, "total", totalCount.value);
                         }),
                        items =
                            Atom.Func(() => (
                                def.knives.Select(o => m_knivesRepo.GetKnife(o)).Select(o => CreateSetKnifeItemModel(o)).Union(
                                    new ICollectionItemViewModel[]
                                    {
                                        (m_knifeSetsInteractor.IsGrabbed(def.key).value) ?
                                        CreateSetUnlockedAwardItemModel(def) : CreateSetLockedAwardItemModel(def)
                                    }
                                ).ToArray()
                            )
                            )
                    };
                }
            );
        }

        /// <summary>
        /// Level item models are cached per level under "levelsModelsCache". The levels page and
        /// level-type set awards both use this method.
        /// </summary>
        private ICollectionItemViewModel CreateLevelModel(LevelDef levelDef)
        {
            return Cached(
                "levelsModelsCache",
                levelDef,
                (def) => new CollectionLevelViewModel
                {
                    key = "LEVEL " + def.key,
                    preview = Atom.Func(() => (m_resources.LoadSprite(def.preview))),
                    revealed = Atom.Func(() => (m_account.HasLevel(def.key))),
                    active = Atom.Func(() => (m_account.activeLevel.value == def.key)),
                    isNew = Atom.Func(() => m_account.HasLevel(def.key) && !m_account.HasRevealedLevel(def.key)),
                    requirement = Atom.Func(() => (m_priceHelper.GetLocalizedRequirement(AwardDef.NewLevelAward(def.key)))),
                    onSelectClick = () => context.ExecuteCommand(new ActivateLevelCommand(def))
                }
            );
        }

        /// <summary>
        /// Award knives use their own cache name, then set onOpenClick so the details screen shows
        /// only this knife, at index 0.
        /// </summary>
        private ICollectionKnifeViewModel CreateAwardKnifeItemModel(KnifeDef knifeDef)
        {
            var model = CreateKnifeItemModelInternal(knifeDef, "awardKnivesModelsCache");
            model.onOpenClick = () => ShowKnife(new[] { knifeDef.key }, 0);
            return model;
        }

        /// <summary>
        /// Shared builder for knife items. It leaves onOpenClick null, and each of the three
        /// wrappers sets it after fetching the model under its own cache name.
        /// </summary>
        private CollectionKnifeViewModel CreateKnifeItemModelInternal(KnifeDef knifeDef, string cacheName = "knivesModelsCache")
        {
            return Cached(
                cacheName,
                knifeDef,
                (def) => new CollectionKnifeViewModel
                {
                    key = def.key,
                    price = Atom.Func(() => (m_priceHelper.GetLocalizedPrice(def.key, def.price))),
                    active = Atom.Func(() => (m_account.activeKnife.value == def.key)),
                    revealed = Atom.Func(() => (m_account.HasKnife(def.key))),
                    canBuy = Atom.Func(() => ((m_priceHelper.CanBuy(def.key, def.price)) && (!m_account.HasKnife(def.key)))),
                    rarity = Atom.Func(() => (KnifeUtils.GetRarityKey(def.rarity))),
                    speeds = Atom.Func(() => (def.modes.Select(m => (int)m).ToArray())),
                    sprite = Atom.Func(() => (m_resources.LoadSprite(def.preview))),
                    isNew = Atom.Func(() => false),
                    skillIcon = Atom.Func(() => (def.skillIcon != null ? m_resources.LoadSprite(def.skillIcon + "Small") : null)),
                    requirement = Atom.Func(() => (m_priceHelper.GetLocalizedRequirement(AwardDef.NewKnifeAward(def.key)))),
                    onOpenClick = null,
                    onSelectClick = () => context.ExecuteCommand(new ActivateKnifeCommand(def)),
                    onBuyClick = () => BuyKnife(def),
                }
            );
        }

        /// <summary>
        /// In the knives lists, opening a knife shows details over all owned-then-hidden knives,
        /// starting at this one.
        /// </summary>
        private ICollectionItemViewModel CreateListKnifeItemModel(KnifeDef def)
        {
            var model = CreateKnifeItemModelInternal(def);
            model.onOpenClick = () => ShowKnifeInAll(def);
            return model;
        }

        /// <summary>
        /// In set panels, opening a knife shows details over the knives of the set that contains
        /// it.
        /// </summary>
        private ICollectionItemViewModel CreateSetKnifeItemModel(KnifeDef def)
        {
            var model = CreateKnifeItemModelInternal(def, "setKnivesModelsCache");
            model.onOpenClick = () => ShowKnifeInSet(def);
            return model;
        }

        /// <summary>
        /// Gold and Ticket awards produce a new currency item on every call, not a cached one.
        /// Knife and Level awards reuse the cached knife and level builders. Any other award type
        /// throws ArgumentException.
        /// </summary>
        private ICollectionItemViewModel CreateSetUnlockedAwardItemModel(KnifeSetDef def)
        {
            switch (def.award.type)
            {
                case AwardType.Gold:
                case AwardType.Ticket:
                    return new CollectionCurrencyViewModel
                    {
                        key = "CURRENCY BONUS type " + def.award.type + " amount " + def.award.amount,
                        amount = Atom.Value(def.award.amount),
                        type = Atom.Value(AwardUtils.GetAwardTypeKey(def.award.type))
                    };
                case AwardType.Knife:
                    var knifeDef = m_knivesRepo.GetKnife(def.award.awardKey);
                    return CreateAwardKnifeItemModel(knifeDef);
                case AwardType.Level:
                    var levelDef = m_levelsRepo.GetLevel(def.award.awardKey);
                    return CreateLevelModel(levelDef);
                default:
                    throw new ArgumentException("Unknown set award type " + def.award.type);
            }
        }

        /// <summary>
        /// The locked bonus is built anew on each call. Its revealed flag becomes true once the set
        /// is collected.
        /// </summary>
        private ICollectionItemViewModel CreateSetLockedAwardItemModel(KnifeSetDef def)
        {
            return new CollectionBonusViewModel
            {
                key = "LOCKED BONUS",
                revealed = Atom.Func(() => (m_knifeSetsInteractor.IsCollected(def.key).value)),
                onGrabClick = () => Execute(() =>
                {
                    return new GrabKnifeSetAwardCommand(def.key)
                        .Execute()
                        .Then(() =>
                        {
                            Execute(() => !m_tutorial.Get(Defines.Tutorial.GameSpeed).completed, () =>
                            {
                                return Future.Sync(() => router.OpenPlayground());
                            });
                        });
                }),
                onInfoClick = () =>
                {
                    // The info button shows a localized alert built from the bonus title,
                    // description and confirm text.
                    string title = Localization.Localize("COLLECTIONBONUS_TITLE");
                    string body = Localization.Localize("COLLECTIONBONUS_DESC");
                    string close = Localization.Localize("COLLECTIONBONUS_OK");
                    router.Alert(title, body, true, close);
                }
            };
        }

        /// <summary>
        /// A zero count becomes an empty string so the badge shows blank, and any other count is
        /// rendered as digits, for example 5 gives "5".
        /// </summary>
        private static string LocalizeCounter(int count)
        {
            return (count == 0) ? (string.Empty) : (count.ToString());
        }

        private void ShowKnifeInAll(KnifeDef def)
        {
            // The index is taken from the same owned-then-hidden key order that the details screen
            // receives.
            string[] knives = m_allKnives.value.Select(o => o.key).ToArray();
            int index = Array.IndexOf(knives, def.key);
            ShowKnife(knives, index);
        }

        private void ShowKnifeInSet(KnifeDef def)
        {
            // Uses the first set in repository order that contains the knife. If no set contains
            // it, First throws InvalidOperationException.
            string[] knives = m_knifeSetsRepo.GetKnifeSets().First(s => s.knives.Contains(def.key)).knives;
            int index = Array.IndexOf(knives, def.key);
            ShowKnife(knives, index);
        }

        private void ShowKnife(string[] knives, int index)
        {
            // The details screen gets the key list and a start index. Select activates the knife
            // through the context, and buy goes through BuyKnife.
            router.ShowKnifeDetails(new KnifeDetailsProps(knives, index)
            {
                onSelectClick = def => context.ExecuteCommand(new ActivateKnifeCommand(def)),
                onBuyClick = BuyKnife,
            });
        }

        /// <summary>
        /// The purchase grants a single knife award at the knife's own price.
        /// </summary>
        private void BuyKnife(KnifeDef knifeDef)
        {
            string knifeKey = knifeDef.key;
            PriceDef price = knifeDef.price;
            AwardDef award = AwardDef.NewKnifeAward(knifeKey);

            context
                .ExecuteCommand(new BuyItemCommand(knifeKey, price, new[] { award }))
                .Then((BuyItemCommandResult result) =>
                {
                    // Analytics are sent only after the command result arrives. Ad prices log a
                    // rewarded-ad view, Ruby and Free prices log a knife purchase with its rarity,
                    // and other price types log nothing.
                    if (price.type == PriceType.Ad)
                    {
                        m_analytics.WatchCollectionRewardedAd(knifeKey);
                    }
                    else if (price.type == PriceType.Ruby)
                    {
                        m_analytics.PurchaseKnife(knifeDef.rarity, knifeKey);
                    }
                    else if(price.type == PriceType.Free)
                    {
                        m_analytics.PurchaseKnife(knifeDef.rarity, knifeKey);
                    }
                });
        }
    }
}
