using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brarovo.BackApi.Core.BackgroundTask;
using Brarovo.Common.Extensions;
using Brarovo.Data;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Extension методы для работы в Control-ами.
    /// </summary>
    public static class ControlExtensions {
        private const string NullDelegateMessage = "Delegate cannot be null.";

        /// <summary>
        /// Вызов действия из любого потока в UI-потоке.
        /// </summary>
        /// <param name="control">Ссылка на Control, ассоциированный с UI-потоком.</param>
        /// <param name="action">Действие, которое нужно выполнить.</param>
        public static void InvokeAction(this Control control, Action action) {
            // Once the main form is closing, the action is dropped without running, so callers get
            // no signal that it was skipped.
            if (Framework.Common.MainFormInstance.IsClosing) {
                return;
            }

            // No InvokeRequired or IsDisposed check here: a call from the UI thread runs inline
            // through Invoke, and a disposed control makes Invoke throw.
            control.Invoke(action);
        }

        /// <summary>
        /// Безопасно выполняет действие в UI потоке.
        /// Проверяет <see cref="Control.IsDisposed"/> перед выполнением действия, 
        /// чтобы GUI объект не был удален. Также делает проверку <see cref="Control.InvokeRequired"/> 
        /// и, при необходимости, выполняет действие через <see cref="Control.Invoke"/>.
        /// </summary>
        /// <param name="ctrl">Ссылка на GUI объект. Определяет необходимость выполнения в UI потоке.</param>
        /// <param name="doit">Действие, которое будет выполнено. В него не должен передаваться параметр. 
        /// Если необходимо передать произвольное действие с аргументами, то используйте лямбда функции. 
        /// <example>
        /// Control ctrl = ...;
        /// string text = ...;
        /// ctrl.InvokeIfNeeded(() => Foo(itemSelected, comboBoxEdit1.Text));
        /// </example>
        /// </param>
        public static void InvokeIfNeeded(this Control ctrl, Action doit) {
            // IsDisposed is checked only on the calling-thread branch; the marshalled branch
            // relies on Invoke, which throws if the handle is already gone.
            if (ctrl.InvokeRequired) {
                ctrl.Invoke(doit);
            } else {
                if (ctrl.IsDisposed) {
                    return;
                }

                doit();
            }
        }

        /// <summary>
        /// Безопасно выполняет действие в UI потоке.
        /// Проверяет <see cref="Control.IsDisposed"/> перед выполнением действия, 
        /// чтобы GUI объект не был удален. Также делает проверку <see cref="Control.InvokeRequired"/> 
        /// и, при необходимости, выполняет действие через <see cref="Control.Invoke"/>.
        /// </summary>
        /// <typeparam name="T">Тип аргумента действия.</typeparam>
        /// <param name="ctrl">Ссылка на GUI объект. Определяет необходимость выполнения в UI потоке.</param>
        /// <param name="doit">Действие, которое будет выполнено.</param>
        /// <param name="arg">Аргумент действия.</param>
        public static void InvokeIfNeeded<T>(this Control ctrl, Action<T> doit, T arg) {
            if (ctrl.InvokeRequired) {
                ctrl.Invoke(doit, arg);
            } else {
                if (ctrl.IsDisposed) {
                    return;
                }

                doit(arg);
            }
        }

        /// <summary>
        /// Безопасно выполняет действие в UI потоке с возвращением результата.
        /// Проверяет <see cref="Control.IsDisposed"/> перед выполнением действия, 
        /// чтобы GUI объект не был удален. Также делает проверку <see cref="Control.InvokeRequired"/> 
        /// и, при необходимости, выполняет функцию через <see cref="Control.Invoke"/>.
        /// </summary>
        /// <typeparam name="Result">Тип результата выполнения функции.</typeparam>
        /// <param name="ctrl">Ссылка на GUI объект. Определяет необходимость выполнения в UI потоке.</param>
        /// <param name="doit">Функция, которая будет выполнена.</param>
        /// <returns>Результат выполнения функции.</returns>
        public static Result InvokeIfNeeded<Result>(this Control ctrl, Func<Result> doit) {
            if (ctrl.InvokeRequired) {
                // Invoke returns object, so the cast back to Result is needed; a value-type Result
                // comes back boxed and is unboxed here.
                return (Result) ctrl.Invoke(doit);
            }
            
            // A disposed control yields default(Result), so value-type results such as bool or int
            // cannot be told apart from a real default answer.
            return ctrl.IsDisposed ? default(Result) : doit();
        }

        /// <summary>
        /// Безопасно выполняет действие в UI потоке с возвращением результата.
        /// Проверяет <see cref="Control.IsDisposed"/> перед выполнением действия, 
        /// чтобы GUI объект не был удален. Также делает проверку <see cref="Control.InvokeRequired"/> 
        /// и, при необходимости, выполняет функцию через <see cref="Control.Invoke"/>.
        /// </summary>
        /// <typeparam name="T">Тип аргумента функции.</typeparam>
        /// <typeparam name="Result">Тип результата выполнения функции.</typeparam>
        /// <param name="ctrl">Ссылка на GUI объект. Определяет необходимость выполнения в UI потоке.</param>
        /// <param name="doit">Функция, которая будет выполнена.</param>
        /// <param name="arg">Аргумент функции.</param>
        /// <returns>Результат выполнения функции.</returns>
        public static Result InvokeIfNeeded<T, Result>(this Control ctrl, Func<T, Result> doit, T arg) where Result : class {
            // Result is constrained to class, so a disposed control returns null here.
            if (ctrl.InvokeRequired) {
                return (Result)ctrl.Invoke(doit, arg);
            } else {
                return ctrl.IsDisposed ? default(Result) : doit(arg);
            }
        }

        /// <summary>
        /// Returns the task already started; callers must not call Start on it again.
        /// </summary>
        public static Task StartBackgroundTask(this Control control, Action<IBackgroundTaskContext> action) {
            var asyncTask = new BackgroundTaskContext(control, null).CreateTask(action);
            // Обработка прерванных задач. Они должны выдавать OperationCanceledException. 
            // Это и является обработкой - запрет печати сообщения об ошибках <see cref="TaskScheduler.UnobservedTaskException"/>
            asyncTask.ContinueWith(prevTask =>
                                   {
                                       try {
                                           prevTask.Wait();
                                       } catch {
                                       }
                                   });
            // Start comes after ContinueWith so the continuation is attached before the task can
            // finish.
            asyncTask.Start();
            return asyncTask;
        }

        /// <summary>
        /// Рекурсивный поиск всех вложенных контролов.
        /// </summary>
        /// <param name="filter">Позволяет отфильтровать возвращаемые контролы (например, ограничить только видимыми).</param>
        public static IEnumerable<TControl> GetNestedControls<TControl>(this Control control, Func<TControl, bool> filter = null) where TControl : Control {
            // Only direct children of the requested type are filtered; deeper levels get the same
            // filter through the recursive call.
            var controls = control.Controls.OfType<TControl>();
            if (filter != null) {
                controls = controls.Where(filter);
            }

            // Union removes duplicates by reference, so each control appears once even if reached
            // twice; the result is lazy and walks the tree on each enumeration.
            return controls.Union(control.Controls.Cast<Control>().SelectMany(ctrl => ctrl.GetNestedControls(filter).Cast<TControl>(), (ctrl, subCtrl) => subCtrl));
        }

        public static bool DefaultRoundingServiceFilter(object item) {
            var product = item as Product;
            var completionData = item as ProductNumCompletionData;
            // Items that are neither Product nor ProductNumCompletionData always pass the filter.
            if (product == null && completionData == null) {
                return true;
            }

            // completionData cannot be null here, because the check above returned when both casts
            // failed.
            var actualProduct = product ?? completionData.Product;
            // Completion data with no product attached is hidden.
            if (actualProduct == null) {
                return false;
            }

            // Hides only the predefined discount service; every other product passes.
            return !Equals(actualProduct.Id, PredefinedGuids.DISCOUNT_SERVICE_GUID.Id);
        }
    }

    public class RMSGuiUtil
    {
        /// <summary>
        /// Проверка поля редактирования даты
        /// </summary>
        public static bool AssertDate(BrarovoDateEdit brarovoDateEdit)
        {
            // An empty date editor counts as valid; only a set date is checked against the period
            // start.
            bool result = brarovoDateEdit.EditValue == null || AssertDate(brarovoDateEdit.DateTime);
            if (!result)
                brarovoDateEdit.Focus();
            return result;
        }

        public static bool AssertDate(PeriodControl ctrl)
        {
            // Only DateFrom is checked; the end of the period is not validated.
            bool result = AssertDate(ctrl.DateFrom);
            if (!result)
                ctrl.Focus();
            return result;
        }


        public static bool LessThanPeriodStart(DateTime date)
        {
            // Strictly less than: a date equal to the period start is allowed.
            return  date < CafeSetup.INSTANCE.PeriodStartDate.GetValueOrFakeDefault();
        }

        /// <summary>
        /// Проверка минимальной допустимой даты
        /// </summary>
        public static bool AssertDate(DateTime date)
        {
            if (LessThanPeriodStart(date))
            {
                // The error message shows the same period start that the comparison used, taken
                // from the same accessor call.
                var message = String.Format(Properties.Resources.RMSGuiUtilAssertDateErrorMask,
                    CafeSetup.INSTANCE.PeriodStartDate.GetValueOrFakeDefault());
                // A null owner is passed, so the message box has no parent window.
                Helpers.GuiUtil.ShowErrorMessage(null, message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Строка формата даты для приложения
        /// </summary>
        public static String DateFormatString
        {
            get
            {
                // Two-digit year: 5 March 2024 formats as 05.03.24.
                return "dd.MM.yy";
            }
        }

        /// <summary>
        /// Форматирует дату для отображения в приложении (ДД.ММ.ГГ)
        /// </summary>
        public static String FormatDate(DateTime date)
        {
            return date.ToString(DateFormatString);
        }


        public static String FormatDateTime(DateTime date)
        {
            // 24-hour clock: 5 March 2024 at 14:07 formats as 05.03.24 14:07.
            return date.ToString("dd.MM.yy HH:mm");
        }

        public static String FormatTime(DateTime date)
        {
            return date.ToString("HH:mm");
        }
    }
}
