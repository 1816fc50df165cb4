// Small replacement for the NativeUI menu library, for the console host: a menu and its events.
using System.Collections.Generic;

namespace NativeUI
{
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);
    public delegate void ListChangedEvent(UIMenu sender, UIMenuListItem listItem, int newIndex);

    public class UIMenu
    {
        internal readonly string Title, Subtitle;
        internal UIMenu ParentMenu; // set by MenuPool.AddSubMenu: cancel goes back to it
        internal int Selected;

        public List<UIMenuItem> MenuItems { get; } = new List<UIMenuItem>();
        public bool Visible { get; set; }

        public event ItemSelectEvent OnItemSelect;
        public event ListChangedEvent OnListChange;

        public UIMenu(string title, string subtitle)
        {
            Title = title ?? "";
            Subtitle = subtitle ?? "";
        }

        public void AddItem(UIMenuItem item) => MenuItems.Add(item);
        public void RefreshIndex() => Selected = 0;

        internal void ItemSelect(UIMenuItem item, int index) => OnItemSelect?.Invoke(this, item, index);
        internal void ListChange(UIMenuListItem item, int newIndex) => OnListChange?.Invoke(this, item, newIndex);

        // Keeps the selection on an existing item after the mod changed the list.
        internal void ClampSelection()
        {
            if (Selected < 0 || Selected >= MenuItems.Count) Selected = 0;
        }

        // "MENU <title> | <subtitle> | <items>", items separated by " | ".
        internal string Describe()
        {
            ClampSelection();
            var parts = new List<string>();
            for (int i = 0; i < MenuItems.Count; i++) parts.Add(MenuItems[i].Describe(i == Selected));
            return "MENU " + Title + " | " + Subtitle + " | " + string.Join(" | ", parts);
        }
    }
}
