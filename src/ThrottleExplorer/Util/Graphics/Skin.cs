/*
 * Holds one shared set of interface styling created on first request: fonts, colours and pixel
 * sizes as public mutable fields, and image names that are looked up elsewhere. Because every
 * caller of GetInstance gets the same object, changing a field here changes it for all later
 * drawing.
 */
using System.Drawing;

namespace ThrottleExplorer.Util.Graphics
{
    /// <summary>
    /// Fonts, colours and sizes of the interface. Images are "#name.png" names that ImageFactory
    /// looks up in GlobalSettings.SkinPath.
    /// </summary>
    public class Skin
    {
        private static Skin instance = null;

        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call.
        /// </summary>
        public static Skin GetInstance()
        {
            if (instance == null) instance = new Skin();
            return instance;
        }

        /// <summary>
        /// Item and Scrollable draw row text and group titles in this font, and
        /// Scrollable.ApplyLayout derives row and title heights from its height.
        /// </summary>
        public Font ToolsFont = new Font("Tahoma", 9F, FontStyle.Regular);
        public Color ToolsFontColor = Color.Black;
        /// <summary>
        /// Item draws the description line of a row in this colour.
        /// </summary>
        public Color ToolsFontDisabledColor = Color.Gray;
        /// <summary>
        /// Item fills the background of its list's LastSelectedItem with this colour.
        /// </summary>
        public Color SelectedColor = Color.LightSkyBlue;
        public Color MenuFrameColor = Color.DimGray;
        public Color SeparatorColor = Color.White;
        public int MenuPaddings = 4;
        public int MenuOptionHeight = 24;

        /// <summary>
        /// Each name with the _Sel suffix is a separate image file from the one without it, for the
        /// same control.
        /// </summary>
        public string Up = "#Up.png";
        public string TopBarBack = "#TopBarBack.png";
        public string BottomBarBack = "#BottomBarBack.png";
        public string MenuOptionBack = "#MenuOptionBack.png";
        public string StoragesIcon = "#StoragesIcon.png";
        public string StoragesIcon_Sel = "#StoragesIcon_Sel.png";
        public string FavoritesIcon = "#FavoritesIcon.png";
        public string FavoritesIcon_Sel = "#FavoritesIcon_Sel.png";
        public string ToolsIcon = "#ToolsIcon.png";
        public string ToolsIcon_Sel = "#ToolsIcon_Sel.png";
        public string SortIcon = "#SortIcon.png";
        public string SortIcon_Sel = "#SortIcon_Sel.png";
        public string ButtonAdd = "#ButtonAdd.png";
        public string ButtonAdd_Sel = "#ButtonAdd_Sel.png";
        public string ButtonDel = "#ButtonDel.png";
        public string ButtonDel_Sel = "#ButtonDel_Sel.png";
    }
}
