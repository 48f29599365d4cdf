/*
 * Holds a scene name, its view Type, and whether the scene object is disabled after loading, which
 * defaults to true.
 */
using System;

namespace TeenPatti.Scenes {
    public class ScreenInfo {
        public ScreenInfo(string name, Type viewType, bool disableAfterLoad = true) {
            this.sceneName = name;
            this.viewType = viewType;
            this.disableSceneObjectAfterLoad = disableAfterLoad;
        }

        public string sceneName;
        public Type viewType;
        public bool disableSceneObjectAfterLoad;
    }
}
