// Small replacement for the NativeUI menu library, for the console host: menu items, plain and list.
using System;
using System.Collections.Generic;

namespace NativeUI
{
    public class UIMenuItem
    {
        public enum BadgeStyle { None, Tick }

        public string Text { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;

        internal string RightLabel = "";
        internal BadgeStyle RightBadge = BadgeStyle.None;
        internal UIMenu BoundMenu; // set by MenuPool.AddSubMenu: accepting the item opens this menu

        public UIMenuItem(string text, string description)
        {
            Text = text ?? "";
            Description = description ?? "";
        }

        public void SetRightLabel(string text) => RightLabel = text ?? "";
        public void SetRightBadge(BadgeStyle badge) => RightBadge = badge;

        // The item as one piece of the drawn menu line.
        internal virtual string Body => Text;

        internal string Describe(bool selected)
        {
            string s = (selected ? "> " : "") + Body;
            if (RightLabel.Length > 0) s += " [" + RightLabel + "]";
            if (RightBadge == BadgeStyle.Tick) s += " [tick]";
            return Enabled ? s : s + " (disabled)";
        }
    }

    // An item that steps through a list of values with left and right.
    public class UIMenuListItem : UIMenuItem
    {
        private readonly List<dynamic> items;
        private int index;

        public UIMenuListItem(string text, List<dynamic> items, int index, string description) : base(text, description)
        {
            this.items = items ?? new List<dynamic>();
            Index = index;
        }

        // Wraps around both ends of the list.
        public int Index
        {
            get => index;
            set => index = items.Count == 0 ? 0 : ((value % items.Count) + items.Count) % items.Count;
        }

        // The value shown at Index (null for an empty list).
        public object SelectedValue => items.Count == 0 ? null : (object)items[index];

        internal override string Body => Text + " < " + Convert.ToString(SelectedValue) + " >";
    }
}
