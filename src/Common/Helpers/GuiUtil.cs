/*
 * Wraps the DevExpress XtraMessageBox so every message, confirmation, warning and error box in the
 * application goes through one of two core ShowMessageBox overloads. Each core overload first
 * re-enters itself on the main form's thread when called from another thread, then builds a form
 * through CreateMessageBoxForm, adds an Escape handler and a copy-to-clipboard context menu, and
 * shows it. The many small overloads only pick a button set, icon, default and cancel result, and
 * optional button captions. ToDialogResults and ToSystemIcon translate WinForms MessageBox enums
 * into the button arrays and icons the core overloads take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using Brarovo.Framework.Common;
using Brarovo.Framework.Properties;


namespace Brarovo.UI.Common.Helpers
{
    ///<summary>Вспомогательные статические методы для работы с GUI библиотекой DevExpress</summary>
    public static class GuiUtil
    {
        public delegate void Runnable();

        /// <summary>Максимальная длина текста, отображаемая в MessageBox'е</summary>
        private const int MessageBoxMaxTextLength = 12000;

        public delegate void ShowErrorFormDelegate(string text, IWin32Window parent, bool skipLogging = false);

        public static ShowErrorFormDelegate ShowErrorForm;

        /// <summary>
        /// Выводит окно с сообщением
        /// </summary>
        /// <param name="owner">Родительская форма</param>
        /// <param name="text">Текст сообщения</param>
        /// <param name="caption">Заголовок окна</param>
        /// <param name="buttons">Кнопки на форме</param>
        /// <param name="icon">Иконка</param>
        /// <param name="defaultButton">Кнопка по умолчанию</param>
        /// <param name="cancelButton">На какую кнопку положить действие при закрытии окна. Если у формы указан ControlBox(системная кнопка закрытие окна), при его закрытии будет нажата указанная кнопка. Если нужно оставить поведение по умолчанию, укажите DialogResult.None.</param>
        /// <param name="buttonCaptions">Переименовывает кнопок. Словарь: ключ - на какую кнопку установить наименование, значение - собственно наименование.</param>
        /// <returns></returns>
        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, DialogResult[] buttons, MessageBoxIcon icon, DialogResult defaultButton, DialogResult cancelButton, IDictionary<DialogResult, string> buttonCaptions)
        {
            // When called off the UI thread, the whole call is replayed through
            // MainFormInstance.MainForm.InvokeAction and its DialogResult is returned. The rest of
            // the method therefore runs only on the main form's thread.
            if (MainFormInstance.MainForm.InvokeRequired)
                return MainFormInstance.MainForm.InvokeAction(() => ShowMessageBox(owner, text, caption, buttons, icon, defaultButton, cancelButton, buttonCaptions));
            // CreateMessageBoxForm caps the form's size to the chosen monitor and decides whether
            // the close box is shown. The using block disposes the form once ShowMessageBoxDialog
            // returns.
            using (var dialog = CreateMessageBoxForm(owner, buttons))
            {
                // With DialogResult.None no handler is attached, so Escape keeps the form's own
                // default behaviour.
                if (cancelButton != DialogResult.None)
                {
                    // Не определялся dialogResult при закрытии формы через крестик в XtraMessageBox.ShowMessageBoxDialog, поэтому заменили на свою обработку события закрытия.
                    dialog.KeyDown += (sender, e) =>
                    {
                        if (e.KeyCode == Keys.Escape)
                        {
                            // The result is set before Close so the caller receives the configured
                            // cancel result and not an empty one.
                            dialog.DialogResult = cancelButton;
                            dialog.Close();
                        }
                    };
                }
                // buttonCaptions must not be null, because Any throws on null; callers that rename
                // nothing pass an empty dictionary, which skips the hook entirely.
                if (buttonCaptions.Any())
                {
                    // Subscribed before ShowMessageBoxDialog, so any SimpleButton added to the
                    // form after this point is caught. Buttons are matched by their DialogResult,
                    // so the key Yes renames only the Yes button.
                    dialog.ControlAdded += (sender, e) =>
                    {
                        var button = e.Control as SimpleButton;
                        if (button != null && buttonCaptions.ContainsKey(button.DialogResult))
                        {
                            // Размер MinSize должен быть меньше Size
                            button.MinimumSize = button.Size;
                            button.Text = buttonCaptions[button.DialogResult];
                            button.Width = button.MinSize.Width;
                        }
                    };
                }
                // The text is cut to at most MessageBoxMaxTextLength (12000) characters. The
                // default button is turned from a DialogResult into its position in buttons, so OK
                // in {OK, Cancel} becomes index 0 and Cancel becomes 1.
                var args = new XtraMessageBoxArgs(owner, text.TrimWithEllipsis(MessageBoxMaxTextLength), caption,
                                                  buttons, icon.ToSystemIcon(), buttons.IndexOf(defaultButton));

                // The menu handler is static, so it reads the box's caption and text back from the
                // Tag of the menu item that was clicked.
                var copyItem = new MenuItem(Resources.CopyToClipboard, CopyToClipboardAsText) { Tag = args };
                dialog.ContextMenu = new ContextMenu(new[] { copyItem });
                dialog.Tag = args;
                return dialog.ShowMessageBoxDialog(args);
            }
        }

        public static DialogResult ShowConfirmationDialog(IWin32Window owner, string message, string confirmButtonCaption)
        {
            // Delegates to the four-argument overload, which shows Yes and Cancel with only the
            // Yes button renamed.
            return ShowConfirmationDialog(owner, message, Resources.DefaultConfirmationDialogCaption, confirmButtonCaption);
        }

        public static DialogResult ShowConfirmationDialog(IWin32Window owner, string text, string caption, string confirmButtonCaption, string cancelButtonCaption)
        {
            // Both buttons are renamed here, and Escape returns Cancel.
            return ShowMessageBox(owner, text, caption, new[] { DialogResult.OK, DialogResult.Cancel }, MessageBoxIcon.Question, DialogResult.OK, DialogResult.Cancel, new Dictionary<DialogResult, string>
            {
                { DialogResult.OK, confirmButtonCaption },
                { DialogResult.Cancel, cancelButtonCaption }
            });
        }
        public static DialogResult ShowConfirmationDialog(IWin32Window owner, string text, string caption, string confirmButtonCaption)
        {
            // Only the Yes button gets a new caption; Cancel keeps its default caption and is also
            // what Escape returns.
            return ShowMessageBox(owner, text, caption, new[] { DialogResult.Yes, DialogResult.Cancel }, MessageBoxIcon.Question, DialogResult.Yes, DialogResult.Cancel, new Dictionary<DialogResult, string>
            {
                { DialogResult.Yes, confirmButtonCaption },
            });
        }

        public static DialogResult ShowExtraConfirmationDialog(IWin32Window owner, string text, string caption, string yesButtonCaption, string noButtonCaption)
        {
            // The Cancel button keeps its default caption, while Yes and No are renamed. Escape
            // returns Cancel.
            return ShowMessageBox(owner, text, caption, new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, MessageBoxIcon.Question, DialogResult.Yes, DialogResult.Cancel, new Dictionary<DialogResult, string>
            {
                { DialogResult.Yes, yesButtonCaption },
                { DialogResult.No, noButtonCaption }
            });
        }

        public static DialogResult ShowExtraConfirmationDialog(IWin32Window owner, string text, string caption, string yesButtonCaption, string noButtonCaption, string cancelButtonCaption)
        {
            // All three buttons are renamed.
            return ShowMessageBox(owner, text, caption, new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, MessageBoxIcon.Question, DialogResult.Yes, DialogResult.Cancel, new Dictionary<DialogResult, string>
            {
                { DialogResult.Yes, yesButtonCaption },
                { DialogResult.No, noButtonCaption },
                { DialogResult.Cancel, cancelButtonCaption }
            });
        }

        public static DialogResult ShowYesNoMessageBox(IWin32Window owner, string message)
        {
            return ShowYesNoMessageBox(owner, message, Resources.DefaultConfirmationDialogCaption);
        }

        public static DialogResult ShowYesNoMessageBox(IWin32Window owner, string message, string caption)
        {
            // The empty dictionary means no buttons are renamed, and Escape returns No.
            return ShowMessageBox(owner, message, caption,
                                  new[] { DialogResult.Yes, DialogResult.No }, MessageBoxIcon.Question,
                                  DialogResult.Yes, DialogResult.No,
                                  new Dictionary<DialogResult, string>());
        }

        public static DialogResult ShowYesCancelMessageBox(IWin32Window owner, string message)
        {
            return ShowMessageBox(owner, message, Resources.DefaultConfirmationDialogCaption,
                                  new[] { DialogResult.Yes, DialogResult.Cancel }, MessageBoxIcon.Question,
                                  DialogResult.Yes, DialogResult.Cancel,
                                  new Dictionary<DialogResult, string>());
        }

        /// <summary>
        /// Escape returns Cancel rather than No.
        /// </summary>
        public static DialogResult ShowYesNоCancelMessageBox(IWin32Window owner, string message)
        {
            return ShowMessageBox(owner, message, Resources.DefaultConfirmationDialogCaption,
                                  new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, MessageBoxIcon.Question,
                                  DialogResult.Yes, DialogResult.Cancel,
                                  new Dictionary<DialogResult, string>());
        }

        public static DialogResult ShowOkCancelMessageBox(IWin32Window owner, string message, string caption)
        {
            return ShowMessageBox(owner, message, caption,
                                  new[] { DialogResult.OK, DialogResult.Cancel }, MessageBoxIcon.Question,
                                  DialogResult.OK, DialogResult.Cancel,
                                  new Dictionary<DialogResult, string>());
        }

        public static DialogResult ShowOkCancelMessageBox(IWin32Window owner, string message)
        {
            return ShowOkCancelMessageBox(owner, message, Resources.DefaultConfirmationDialogCaption);
        }

        /// <summary>
        /// Выводит сообщение запроса на удаление
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="isMulti"> null - удаление всего </param>
        /// <returns></returns>
        public static bool ShowDeleteMessageBox(IWin32Window owner, bool? isMulti)
        {
            // null selects the delete-everything question, true the question for several selected
            // items, and false the question for a single item.
            var msg = isMulti == null
                          ? Resources.DeleteAllItemsQuestion
                          : (isMulti.Value ? Resources.DeleteSelectedItemsQuestion : Resources.DeleteSelectedItemQuestion);

            var result = ShowOkCancelMessageBox(owner, msg, Resources.DeleteActionCaption);
            // Only OK counts as consent; Cancel or Escape both give false.
            return (result == DialogResult.OK);
        }

        private static void CopyToClipboardAsText(object sender, EventArgs e)
        {
            var menuItem = sender as MenuItem;
            // The handler silently does nothing if the sender carries no XtraMessageBoxArgs.
            var mgb = menuItem?.Tag as XtraMessageBoxArgs;
            if (mgb == null)
                return;
            // Produces five lines, for example "Caption: 'Error'", "Text", a dashed line, the
            // message, and another dashed line. The message is the already-trimmed text held in
            // the args, not the caller's original string.
            var lines = new List<string>()
                {
                    string.Format("Caption: '{0}'", mgb.Caption),
                    "Text",
                    "-----------------",
                    $"{mgb.Text}",
                    "-----------------"
                };
            var text = lines.Join(Environment.NewLine);
            Clipboard.SetText(text);
        }

        /// <summary>
        /// Создает стандартный MessageBoxForm для отображения окна сообщения
        /// </summary>
        /// <param name="owner">Окно родитель</param>
        /// <param name="buttons">Кнопки на форме</param>
        /// <returns></returns>
        private static XtraMessageBoxForm CreateMessageBoxForm(IWin32Window owner, DialogResult[] buttons)
        {
            var form = new XtraMessageBoxForm();
            Rectangle workingArea;

            // With a single monitor its working area is used directly. With several monitors a
            // working area is chosen from the screens of the main form, the owner and the owner's
            // form.
            if (Screen.AllScreens.Length == 1)
            {
                workingArea = Screen.PrimaryScreen.WorkingArea;
            }
            else
            {
                var workingAreaOfMainForm = Screen.FromControl(MainFormInstance.MainForm).WorkingArea;
                if (owner == null)
                {
                    //для переносимой режим может быть главное окно на отдельном мониторе
                    workingArea = workingAreaOfMainForm;
                }
                else
                {
                    var workingAreas = new List<Rectangle>(3);
                    //главное окно
                    workingAreas.Add(workingAreaOfMainForm);
                    //на любом виде контрола
                    var control = owner as Control;
                    if (control == null)
                    {
                        // An owner that is not a Control is located by its window handle.
                        workingAreas.Add(Screen.FromHandle(owner.Handle).WorkingArea);
                    }
                    else
                    {
                        workingAreas.Add(Screen.FromControl(control).WorkingArea);
                        //форма
                        var ownerForm = control.FindForm();
                        if (ownerForm != null)
                        {
                            workingAreas.Add(Screen.FromControl(ownerForm).WorkingArea);
                        }
                    }
                    // берем из этих трех первый монитор
                    workingArea = workingAreas.First();
                    // если какой-то монитор
                    foreach (var area in workingAreas)
                    {
                        // меньше выбранного и не меньше 150 на 100
                        if (area.Width < workingArea.Width && area.Height < workingArea.Height && area.Width >= 150 && area.Height >= 100)
                        {
                            workingArea = area;
                        }
                    }
                }
            }
            // The form may take up to 70% of the width and 95% of the height of the chosen area.
            // For 1280x984 that gives a maximum of 896x934.
            var width = (int)(workingArea.Width * 0.7f);
            var height = (int)(workingArea.Height * 0.95f);
            // The cap is applied unless both computed sizes fall below 150 and 100.
            if (width >= 150 || height >= 100)
            {
                form.MaximumSize = new Size(width, height);
            }
            // The close box appears only when Cancel is one of the buttons or there is a single
            // button. A Yes/No box therefore has no close box, and the user must choose.
            form.ControlBox = buttons.Contains(DialogResult.Cancel) || buttons.Length == 1;
            return form;
        }

        /// <summary>
        /// Unlike the overload above, the default button is passed as a position in buttons. An
        /// Escape handler is always installed here, and the form gets a fixed border and is centred
        /// on its parent.
        /// </summary>
        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon, int defaultButton = 0)
        {
            if (MainFormInstance.MainForm.InvokeRequired)
                return MainFormInstance.MainForm.InvokeAction(() => ShowMessageBox(owner, text, caption, buttons, icon, defaultButton));
            using (var form = CreateMessageBoxForm(owner, buttons))
            {
                // свой обработчик нажатия кнопок, чтобы не был null результат при нажатии Esc
                form.KeyDown += (sender, e) =>
                {
                    if (e.KeyCode == Keys.Escape)
                    {
                        // the box's cancel button: Cancel, else No, else the last button
                        form.DialogResult = buttons.Contains(DialogResult.Cancel) ? DialogResult.Cancel
                            : buttons.Contains(DialogResult.No) ? DialogResult.No : buttons.Last();
                        form.Close();
                    }
                };
                var args = new XtraMessageBoxArgs(owner, text.TrimWithEllipsis(MessageBoxMaxTextLength), caption,
                                                  buttons, icon, defaultButton);
                var copyItem = new MenuItem(Resources.CopyToClipboard, CopyToClipboardAsText) { Tag = args };
                form.ContextMenu = new ContextMenu(new[] { copyItem });

                form.FormBorderStyle = FormBorderStyle.FixedSingle;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Tag = args;
                return form.ShowMessageBoxDialog(args);
            }
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            return ShowMessageBox(
                owner,
                text,
                caption,
                buttons.ToDialogResults(),
                icon.ToSystemIcon(),
                defButton == MessageBoxDefaultButton.Button2 ? 1 : (defButton == MessageBoxDefaultButton.Button3 ? 2 : 0)
            );
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Uses the first button as the default.
            return ShowMessageBox(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult[] ToDialogResults(this MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    return new[] { DialogResult.OK };
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default:
                    // Any value not listed above falls back to a single OK button.
                    return new[] { DialogResult.OK };
            }
        }

        public static Icon ToSystemIcon(this MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                default:
                    // MessageBoxIcon.None, or any other value not matched above, yields no icon.
                    // Warning, Error, Stop and Information share values with the cases above and
                    // map the same way.
                    return null;
            }
        }

        public static void ShowErrorMessage(IWin32Window owner, string text, string caption)
        {
            // The single-OK box makes the result meaningless, so it is discarded.
            ShowMessageBox(owner, text, caption, new[] { DialogResult.OK }, SystemIcons.Error);
        }

        public static void ShowErrorMessage(IWin32Window owner, string text)
        {
            ShowErrorMessage(owner, text, Resources.ErrorMessageCaption);
        }

        public static DialogResult ShowWarningMessage(IWin32Window owner, string text, bool okOnly = false)
        {
            // With okOnly false the box offers Yes and Cancel, so Escape returns Cancel.
            var buttons = okOnly ? new[] { DialogResult.OK } : new[] { DialogResult.Yes, DialogResult.Cancel };
            return ShowMessageBox(owner, text, Resources.GuiUtilWarningMessageCaption, buttons, SystemIcons.Warning);
        }

        public static void ShowInfoMessage(IWin32Window owner, string text, string caption)
        {
            ShowMessageBox(owner, text, caption, new[] { DialogResult.OK }, SystemIcons.Information);
        }

        public static void ShowInfoMessage(IWin32Window owner, string text)
        {
            ShowMessageBox(owner, text, Resources.GuiUtilInfoMessageCaption, new[] { DialogResult.OK }, SystemIcons.Information);
        }

        public static DialogResult ContinueWithUnsavedData(IWin32Window owner)
        {
            // The user sees Yes and Cancel, and only the Yes caption comes from resources.
            return GuiUtil.ShowConfirmationDialog(owner, Resources.GuiUtilContinueWithUnsavedDataMessage, Resources.GuiUtilWarningMessageCaption, Resources.Yes);
        }

        public static DialogResult SaveDataQuestion(IWin32Window owner)
        {
            // Yes, No and Cancel are shown with Yes as the default; Escape returns Cancel.
            return GuiUtil.ShowMessageBox(owner, Resources.GuiUtilSaveDataQuestionMessage, Resources.GuiUtilWarningMessageCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
    }
}
