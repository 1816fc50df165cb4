// Small replacement for the NativeUI menu library, for the console host: the pool that works the
// visible menu from the stand-in's controls each frame and draws it as a text line.
using System.Collections.Generic;
using GTA;

namespace NativeUI
{
    public class MenuPool
    {
        private readonly List<UIMenu> menus = new List<UIMenu>();
        private string lastLine; // the last line drawn by this pool, so that only changes print

        public void Add(UIMenu menu) => menus.Add(menu);

        // A child menu with the parent's title, opened by a new item in the parent.
        public UIMenu AddSubMenu(UIMenu menu, string text, string description)
        {
            var child = new UIMenu(menu.Title, text) { ParentMenu = menu };
            menu.AddItem(new UIMenuItem(text, description) { BoundMenu = child });
            Add(child);
            return child;
        }

        public bool IsAnyMenuOpen() => menus.Exists(m => m.Visible);

        public void CloseAllMenus()
        {
            foreach (UIMenu menu in menus) menu.Visible = false;
        }

        // Called each frame: one control acts on the visible menu, then the menu is drawn.
        public void ProcessMenus()
        {
            UIMenu menu = menus.Find(m => m.Visible);
            if (menu != null) Work(menu);
            Draw();
        }

        private static bool Pressed(Control control) => Game.IsControlJustPressed(control);

        private static void Work(UIMenu menu)
        {
            if (Pressed(Control.FrontendCancel))
            {
                menu.Visible = false;
                if (menu.ParentMenu != null) menu.ParentMenu.Visible = true;
                return;
            }
            int count = menu.MenuItems.Count;
            if (count == 0) return;
            menu.ClampSelection();
            UIMenuItem item = menu.MenuItems[menu.Selected];
            if (Pressed(Control.FrontendUp)) menu.Selected = (menu.Selected + count - 1) % count;
            else if (Pressed(Control.FrontendDown)) menu.Selected = (menu.Selected + 1) % count;
            else if (Pressed(Control.FrontendLeft)) Step(menu, item, -1);
            else if (Pressed(Control.FrontendRight)) Step(menu, item, 1);
            else if (Pressed(Control.FrontendAccept) && item.Enabled)
            {
                if (item.BoundMenu != null)
                {
                    menu.Visible = false;
                    item.BoundMenu.RefreshIndex();
                    item.BoundMenu.Visible = true;
                }
                else menu.ItemSelect(item, menu.Selected);
            }
        }

        private static void Step(UIMenu menu, UIMenuItem item, int delta)
        {
            if (!(item is UIMenuListItem list) || !item.Enabled) return;
            list.Index += delta;
            menu.ListChange(list, list.Index);
        }

        // Prints the visible menu when its line changed, and "MENU closed" once when none is left.
        private void Draw()
        {
            UIMenu menu = menus.Find(m => m.Visible);
            string line = menu != null ? menu.Describe() : lastLine == null ? null : "MENU closed";
            if (line == null || line == lastLine) return;
            lastLine = line;
            StandInWorld.Print(line);
        }
    }
}
