/*
 * Loads GameObject prefabs from Resources by path and instantiates them: bubbles by type and
 * ability, explosions by type or ability, and fixed prefabs for action scores, waves and level
 * buttons. Every public method goes through the private Instantiate, which logs the failing path
 * before rethrowing.
 */
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Helpers {
    public static class PrefabsHelper {
        public static GameObject InstantiateBubble(BubbleType bubbleType, BubbleAbility bubbleAbility)
        {
            // None loads by type alone, Magneto joins ability then type, and every other ability
            // loads by ability alone. Magneto with type X loads Prefabs/Bubbles/MagnetoX.
            var path = bubbleAbility == BubbleAbility.None
                           ? string.Format("Prefabs/Bubbles/{0}", bubbleType)
                           : bubbleAbility == BubbleAbility.Magneto
                                 ? string.Format("Prefabs/Bubbles/{0}{1}", bubbleAbility, bubbleType)
                                 : string.Format("Prefabs/Bubbles/{0}", bubbleAbility);

            return Instantiate(path);
        }

        public static GameObject InstantiateActionScore()
        {
            return Instantiate("Prefabs/ActionScore");
        }

        public static GameObject InstantiateWave()
        {
            return Instantiate("Prefabs/Wave");
        }

        public static GameObject InstantiateLevelButton()
        {
            return Instantiate("Prefabs/LevelButton");
        }

        /// <summary>
        /// Explosion prefabs are named after the enum value, so the BubbleType and BubbleAbility
        /// overloads share one Prefabs/Explosions folder.
        /// </summary>
        public static GameObject InstantiateExplosion(BubbleType bubbleType)
        {
            var path = string.Format("Prefabs/Explosions/{0}", bubbleType);

            return Instantiate(path);
        }

        public static GameObject InstantiateExplosion(BubbleAbility bubbleAbility)
        {
            var path = string.Format("Prefabs/Explosions/{0}", bubbleAbility);

            return Instantiate(path);
        }

        /// <summary>
        /// If no GameObject exists at the path, Resources.Load returns null and Object.Instantiate
        /// throws. The catch logs the path so the missing resource can be found, then rethrows the
        /// original exception.
        /// </summary>
        private static GameObject Instantiate(string path)
        {
            try {
                return (GameObject) Object.Instantiate(Resources.Load(path, typeof (GameObject)));
            }
            catch {
                Debug.Log(path);
                throw;
            }
        }
    }
}
