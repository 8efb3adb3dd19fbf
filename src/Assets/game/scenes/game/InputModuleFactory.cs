/*
 * Builds the input module for a game from a settings node. It first reads the minimum and maximum
 * throw force, then picks a module by the "knife_flip_mode" string. "tap" gives a standalone
 * module that also gets a scriptable-object config resolved through the service locator. "sling"
 * gives a sling module, and any other value gives a swipe module.
 */
using Assets.game.scenes.game.inputModules;
using CodeWriter.Config;
using CodeWriter.Unity;
using OEPFramework;

namespace Assets.game.scenes.game {
    static class InputModuleFactory {
        public static IInputModule Create(RawNode settings) {
            float minForce = settings.GetFloat("knife_min_force");
            float maxForce = settings.GetFloat("knife_max_force");
            string module = settings.GetString("knife_flip_mode");
            if (module == "tap") {
                // Исходные данные о стандартном модуле ввода
                var defaultInputModuleSettings = Locator.Resolve<IConfig>().GetScriptableObject<StandaloneInputModuleSettings>(Defines.Config.StandaloneInputSettings);
                return new StandaloneInputModule(minForce, maxForce, defaultInputModuleSettings);
            } else if (module == "sling") {
                // Reference height and height multiplier are read only for the sling and swipe
                // modules; the tap module takes its extra data from the config instead.
                float referenceHeight = settings.GetFloat("reference_height");
                float heightMultiplier = settings.GetFloat("height_multiplier");
                return new SlingInputModule(referenceHeight, heightMultiplier, minForce, maxForce);
            } else {
                // Обратная совместимость. Выбор по умолчанию: свайп.
                float referenceHeight = settings.GetFloat("reference_height");
                float heightMultiplier = settings.GetFloat("height_multiplier");
                return new MobileInputModule(referenceHeight, heightMultiplier, minForce, maxForce);
            }
        }
    }
}
