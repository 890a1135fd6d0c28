// Stand-in for ObjectListView (namespace BrightIdeasSoftware), which NuGet does not serve here. It is
// built on the WinForms ListView: a row per object, each OLVColumn's text read from the object's
// AspectName member, and checkboxes bound both ways to CheckedAspectName. Only the members that the
// forms call are here; those they only set are plain properties.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public Rectangle? CellPadding { get; set; }
        public bool FillsFreeSpace { get; set; }
        public int MinimumWidth { get; set; }
        public bool Groupable { get; set; }
        public Color HeaderForeColor { get; set; }
    }

    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; }
    }

    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum ColumnSelectBehaviour
        {
            None,
            InlineMenu,
            Submenu,
            ModelDialog
        }

        private bool settingCheck;

        public System.Collections.Generic.List<OLVColumn> AllColumns { get; } = new System.Collections.Generic.List<OLVColumn>();
        public string CheckedAspectName { get; set; }
        public bool HeaderWordWrap { get; set; }
        public bool IncludeColumnHeadersInCopy { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool UseSubItemCheckBoxes { get; set; }
        public int RowHeight { get; set; }
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }

        /// <summary>Kept as a plain setting: the base ListView stays out of virtual mode.</summary>
        public new bool VirtualMode { get; set; }

        public IEnumerable Objects => Items.Cast<OLVListItem>().Select(item => item.RowObject).ToList();

        public object SelectedObject => SelectedItem?.RowObject;

        public OLVListItem SelectedItem
        {
            get => SelectedItems.Count > 0 ? SelectedItems[0] as OLVListItem : null;
            set
            {
                SelectedItems.Clear();
                if (value != null)
                    value.Selected = true;
            }
        }

        public int SelectedIndex
        {
            get => SelectedIndices.Count > 0 ? SelectedIndices[0] : -1;
            set => SelectedItem = value >= 0 && value < Items.Count ? (OLVListItem)Items[value] : null;
        }

        /// <summary>
        /// The alwaysCreate argument is ignored and a new ArrayList is always built, and a null
        /// collection throws here. The library's version returns an empty list for null and can
        /// hand back the given collection itself when alwaysCreate is false.
        /// </summary>
        public static ArrayList EnumerableToArray(IEnumerable collection, bool alwaysCreate)
        {
            return new ArrayList(collection.Cast<object>().ToList());
        }

        public void AddObject(object modelObject)
        {
            AddObjects(new[] { modelObject });
        }

        public void AddObjects(ICollection modelObjects)
        {
            foreach (object model in modelObjects)
            {
                var item = new OLVListItem(model);
                FillItem(item);
                Items.Add(item);
            }
        }

        public void RefreshObject(object modelObject)
        {
            OLVListItem item = FindItem(modelObject);
            if (item != null)
                FillItem(item);
        }

        public void UncheckObjects(IEnumerable modelObjects)
        {
            foreach (object model in modelObjects)
            {
                SetAspect(model, CheckedAspectName, false);
                OLVListItem item = FindItem(model);
                if (item != null)
                    item.Checked = false;
            }
        }

        public int GetItemCount()
        {
            return Items.Count;
        }

        /// <summary>
        /// Like the virtual list it stands in for, which draws its rows from their objects, the
        /// rows show their objects' current values again when the list is enabled again.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            foreach (OLVListItem item in Items)
                FillItem(item);
            base.OnEnabledChanged(e);
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            if (settingCheck)
                return;
            if (e.Item is OLVListItem item)
                SetAspect(item.RowObject, CheckedAspectName, item.Checked);
            base.OnItemChecked(e);
        }

        private OLVListItem FindItem(object modelObject)
        {
            return Items.Cast<OLVListItem>().FirstOrDefault(item => ReferenceEquals(item.RowObject, modelObject));
        }

        private void FillItem(OLVListItem item)
        {
            var columns = Columns.OfType<OLVColumn>().ToList();
            item.SubItems.Clear();
            for (int i = 0; i < columns.Count; i++)
            {
                string text = Convert.ToString(GetAspect(item.RowObject, columns[i].AspectName));
                if (i == 0)
                    item.Text = text;
                else
                    item.SubItems.Add(text);
            }
            if (CheckBoxes && GetAspect(item.RowObject, CheckedAspectName) is bool isChecked && item.Checked != isChecked)
            {
                settingCheck = true;
                item.Checked = isChecked;
                settingCheck = false;
            }
        }

        private static MemberInfo FindMember(object model, string name)
        {
            if (model == null || string.IsNullOrEmpty(name))
                return null;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            return (MemberInfo)model.GetType().GetProperty(name, flags) ?? model.GetType().GetField(name, flags);
        }

        private static object GetAspect(object model, string name)
        {
            MemberInfo member = FindMember(model, name);
            return member is PropertyInfo property ? property.GetValue(model) : (member as FieldInfo)?.GetValue(model);
        }

        private static void SetAspect(object model, string name, object value)
        {
            MemberInfo member = FindMember(model, name);
            if (member is PropertyInfo property)
                property.SetValue(model, value);
            else
                (member as FieldInfo)?.SetValue(model, value);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// Adds nothing here, so its rows are ordinary ListViewItems that FillItem fills when they are
    /// added. The library's FastObjectListView is a virtual list that draws rows from its objects
    /// on demand.
    /// </summary>
    public class FastObjectListView : ObjectListView
    {
    }
}
