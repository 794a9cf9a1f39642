/*
 * Offers English or Greek as radio items whose values are the language codes. The dialog starts on
 * the given code and reports the current choice through LangSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ILStandardLIB;
using ILVSLib;

namespace evveLin
{
    /// <summary>Chooses the program's language.</summary>
    public class SelectLangFrm : ilForm
    {
        private RadioGroup rgLanguages;

        public SelectLangFrm(Guid operationId, string lang)
        {
            // Set before the radio group exists, so LangSelected holds the passed code even if no
            // item matches it.
            LangSelected = lang;
            rgLanguages = new RadioGroup { Name = "rgLanguages", Location = new Point(14, 12), Size = new Size(200, 60) };
            rgLanguages.Properties.Items.Add(new RadioGroupItem("en", "English"));
            rgLanguages.Properties.Items.Add(new RadioGroupItem("el", "Ελληνικά"));
            rgLanguages.EditValue = lang;
            // LangSelected follows every change at once, so after Cancel it may hold a changed
            // choice. The dialog result is what tells whether the choice was accepted.
            rgLanguages.EditValueChanged += (s, e) => LangSelected = (string)rgLanguages.EditValue;
            SimpleButton sbOK = new SimpleButton { Name = "sbOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(58, 85), Size = new Size(75, 23) };
            SimpleButton sbCancel = new SimpleButton { Name = "sbCancel", Text = ilStandardLIB.RsrcMngr.GetStrRsrc("Cancel"), DialogResult = DialogResult.Cancel,
                Location = new Point(139, 85), Size = new Size(75, 23) };
            Controls.AddRange(new Control[] { rgLanguages, sbOK, sbCancel });
            AcceptButton = sbOK;
            CancelButton = sbCancel;
            Text = ilStandardLIB.RsrcMngr.GetStrRsrc("bbiSelectLanguage");
            ClientSize = new Size(228, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            PrepareControls();
        }

        public string LangSelected { get; private set; }
    }
}
