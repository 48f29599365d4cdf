/*
 * Pairs a popup name with its popup Type, both fixed after construction.
 */
using System;

namespace TeenPatti.Scenes {
    public class PopupInfo {
        public PopupInfo(string name, Type popupType) {
            Name = name; PopupType = popupType;
        }

        public string Name { get; private set; }
        public Type PopupType { get; private set; }
    }
}
