/*
 * Removes one entry from the saved favorites list, either the entry given at construction or one
 * the user picks in a dialog, then saves the settings and reloads the favorites the controller
 * shows.
 */
using System;
using System.Collections.Generic;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Core
{
    class ActionRemoveFavorite: Action
    {
        private string Favorite = null;

        public ActionRemoveFavorite(string s)
        {
            this.Favorite = s;
        }

        public override void Execute()
        {
            string delfav = Favorite;
            // A null favorite means none was preset, so the user chooses one; cancelling the
            // dialog leaves delfav null and nothing changes.
            if (delfav == null)
            {                
            Core.Forms.RemoveFavorites f = new ThrottleExplorer.Core.Forms.RemoveFavorites();
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                delfav = f.result;
            }     
            f.Dispose();
            }
            if (delfav != null)
            {
                List<string> favs = GlobalSettings.Favorites;
                favs.Remove(delfav);
                GlobalSettings.Favorites = favs;
                GlobalSettings.Save();
                Controler.Instance.LoadFavorites();
            }
        }

        public override bool CanBeRunned()
        {
            return GlobalSettings.Favorites.Count > 0;
        }
    }
}
