/*
 * Adds the current folder's full path to the saved favorites, then saves the settings and reloads
 * the favorites so the change shows at once.
 */
using System;
using System.Collections.Generic;
using ThrottleExplorer.Util;
using ThrottleExplorer.Core;

namespace ThrottleExplorer.Core {
    class ActionAddFavorite : Action
    {
        public override void Execute()
        {
            List<string> favorites = GlobalSettings.Favorites;
            // A path already in the list is skipped entirely, so nothing is saved or reloaded for
            // a duplicate.
            if (!favorites.Contains(Controler.Instance.CurrentFolder.fileInfo.FullName))
            {
                favorites.Add(Controler.Instance.CurrentFolder.fileInfo.FullName);
                GlobalSettings.Favorites = favorites;
                GlobalSettings.Save();
                Controler.Instance.LoadFavorites();
            }
        }
    }
}
