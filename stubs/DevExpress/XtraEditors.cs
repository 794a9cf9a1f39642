// Stand-in for DevExpress WinForms (commercial, not served), written for evveLin:
// DevExpress.XtraEditors - the editors the forms use, each built on a System.Windows.Forms control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Ellipsis, Delete, Undo, Redo, Search, Clear, Combo, DropDown }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : ObservedCollection<EditorButton> { }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class RadioGroupItemCollection : ObservedCollection<RadioGroupItem> { }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Base of the editors' Properties objects; the designer code calls BeginInit/EndInit on them.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }

    public class MaskProperties
    {
        /// <summary>
        /// UseMaskAsDisplayFormat is only stored here and no mask is applied. In DevExpress, the
        /// mask formats the displayed text.
        /// </summary>
        public bool UseMaskAsDisplayFormat { get; set; }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        readonly TextBox owner;
        internal RepositoryItemTextEdit(TextBox owner) { this.owner = owner; }
        public char PasswordChar { get => owner.PasswordChar; set => owner.PasswordChar = value; }
        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        readonly ComboBox owner;
        /// <summary>
        /// A new combo box starts with a typable text box. The DevExpress editor also starts in
        /// Standard style, which is the same.
        /// </summary>
        internal RepositoryItemComboBox(ComboBox owner) { this.owner = owner; owner.DropDownStyle = ComboBoxStyle.DropDown; }
        public ComboBox.ObjectCollection Items => owner.Items;
        /// <summary>
        /// Buttons are only stored in this stub and never drawn. In DevExpress, the combo box
        /// editor draws its Buttons collection.
        /// </summary>
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle
        {
            get => owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard;
            set => owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        readonly RadioGroup owner;
        int columns;
        internal RepositoryItemRadioGroup(RadioGroup owner)
        {
            this.owner = owner;
            Items.Changed = owner.RebuildButtons;
        }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        /// <summary>Items per row; 0 puts all items in one row.</summary>
        public int Columns { get => columns; set { columns = value; owner.PerformLayout(); } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        readonly CheckBox owner;
        internal RepositoryItemCheckEdit(CheckBox owner) { this.owner = owner; }
        public string Caption { get => owner.Text; set => owner.Text = value; }
        public bool AutoWidth { get => owner.AutoSize; set => owner.AutoSize = value; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        readonly PictureBox owner;
        PictureSizeMode sizeMode;
        ContentAlignment alignment = ContentAlignment.MiddleCenter;
        internal RepositoryItemPictureEdit(PictureBox owner) { this.owner = owner; Apply(); }
        public PictureSizeMode SizeMode { get => sizeMode; set { sizeMode = value; Apply(); } }
        public ContentAlignment PictureAlignment { get => alignment; set { alignment = value; Apply(); } }
        void Apply()
        {
            switch (sizeMode)
            {
                case PictureSizeMode.Clip:
                    owner.SizeMode = alignment == ContentAlignment.TopLeft ? PictureBoxSizeMode.Normal : PictureBoxSizeMode.CenterImage; break;
                case PictureSizeMode.Zoom:
                // This stub treats Squeeze like Zoom and can enlarge a small image. In DevExpress,
                // Squeeze shows the image at its own size and only shrinks images that don't fit.
                case PictureSizeMode.Squeeze: owner.SizeMode = PictureBoxSizeMode.Zoom; break;
                // Stretch, StretchHorizontal and StretchVertical all stretch in both directions
                // here. In DevExpress, the last two stretch in one direction only.
                default: owner.SizeMode = PictureBoxSizeMode.StretchImage; break;
            }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, Horizontal, Vertical, None }
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }

    /// <summary>A label; AutoSizeMode Vertical keeps the width and grows the height to the wrapped text.</summary>
    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;
        public LabelControl() { AutoSize = true; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set { autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; FitHeight(); }
        }
        void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            int h = TextRenderer.MeasureText(Text ?? "", Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height + 2;
            if (Height != h) Height = h;
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
    }

    /// <summary>A one-line text box; EditValueChanged is raised whenever the text changes.</summary>
    public class TextEdit : TextBox
    {
        public TextEdit() { Properties = new RepositoryItemTextEdit(this); }
        public RepositoryItemTextEdit Properties { get; }
        public event EventHandler EditValueChanged;
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); EditValueChanged?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>A button; with ImageLocation MiddleCenter and an image it shows the image only.</summary>
    public class SimpleButton : Button
    {
        ImageLocation imageLocation;
        public SimpleButton() { UseVisualStyleBackColor = true; }
        public ImageLocation ImageLocation { get => imageLocation; set { imageLocation = value; Invalidate(); } }
        bool ImageOnly => imageLocation == ImageLocation.MiddleCenter && Image != null;
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!ImageOnly) { base.OnPaint(e); return; }
            ControlPaint.DrawButton(e.Graphics, ClientRectangle, !Enabled ? ButtonState.Inactive
                : (MouseButtons & MouseButtons.Left) != 0 && ClientRectangle.Contains(PointToClient(MousePosition)) ? ButtonState.Pushed : ButtonState.Normal);
            var at = new Point((Width - Image.Width) / 2, (Height - Image.Height) / 2);
            if (Enabled) e.Graphics.DrawImage(Image, at.X, at.Y, Image.Width, Image.Height);
            else ControlPaint.DrawImageDisabled(e.Graphics, Image, at.X, at.Y, BackColor);
            if (Focused) ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -3, -3));
        }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); Invalidate(); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); Invalidate(); }
    }

    /// <summary>A combo box; Properties.TextEditStyle DisableTextEditor makes it a pick-only list.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() { Properties = new RepositoryItemComboBox(this); }
        public RepositoryItemComboBox Properties { get; }
    }

    /// <summary>Radio buttons laid out in Properties.Columns columns; SelectedIndex -1 selects none.</summary>
    public class RadioGroup : Panel
    {
        int selectedIndex = -1;
        public RadioGroup() { Properties = new RepositoryItemRadioGroup(this); }
        public RepositoryItemRadioGroup Properties { get; }
        public event EventHandler SelectedIndexChanged, EditValueChanged;
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value < -1 || value >= Properties.Items.Count) value = -1;
                if (value == selectedIndex) return;
                selectedIndex = value;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public object EditValue
        {
            get => selectedIndex < 0 ? null : Properties.Items[selectedIndex].Value;
            set
            {
                int found = -1;
                for (int i = 0; i < Properties.Items.Count && found < 0; i++) if (Equals(Properties.Items[i].Value, value)) found = i;
                SelectedIndex = found;
            }
        }
        internal void RebuildButtons()
        {
            SuspendLayout();
            while (Controls.Count > 0) Controls[0].Dispose();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var rb = new RadioButton { Text = Properties.Items[i].Description, AutoCheck = false, Checked = i == selectedIndex, TextAlign = ContentAlignment.MiddleLeft };
                rb.Click += (s, e) => { if (Enabled) SelectedIndex = index; rb.Checked = index == selectedIndex; };
                Controls.Add(rb);
            }
            if (selectedIndex >= Properties.Items.Count) SelectedIndex = -1;
            ResumeLayout(true);
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int n = Controls.Count;
            if (n == 0) return;
            int cols = Properties.Columns > 0 ? Math.Min(Properties.Columns, n) : n;
            int rows = (n + cols - 1) / cols;
            Rectangle r = DisplayRectangle;
            int w = r.Width / cols, h = r.Height / rows;
            for (int i = 0; i < n; i++)
                Controls[i].SetBounds(r.X + (i % cols) * w + 2, r.Y + (i / cols) * h, w - 2, h);
        }
    }

    /// <summary>A captioned frame around other controls.</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A check box; its caption is Properties.Caption.</summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new RepositoryItemCheckEdit(this); }
        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>A picture box; Properties.SizeMode and PictureAlignment place the image.</summary>
    public class PictureEdit : PictureBox
    {
        public PictureEdit() { Properties = new RepositoryItemPictureEdit(this); }
        public RepositoryItemPictureEdit Properties { get; }
    }

    /// <summary>The standard message box.</summary>
    public static class XtraMessageBox
    {
        /// <summary>
        /// This stub shows the standard Windows Forms message box. In DevExpress, XtraMessageBox
        /// draws its own skinned box.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            => MessageBox.Show(text, caption, buttons, icon, defaultButton);
    }
}
