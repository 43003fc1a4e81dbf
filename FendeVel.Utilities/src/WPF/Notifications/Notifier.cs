/*
 * Shows WPF pop-up notifications through one shared Notification.Wpf manager, and also a
 * stand-alone text window. The general Show method converts this library's NotifyType to the
 * library's NotificationType, fills a NotificationContent and passes it to the manager. The
 * exception, cancellation and file-prompt helpers all end in Show or ShowButtonWindow, so they
 * share its trimming, area and timing rules. ShowProgressBar and ShowContentWindow call the
 * manager directly. ShowDataWindow skips the manager and builds its own borderless window on the
 * UI dispatcher.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using MathCore.Annotations;
using Notification.Wpf;
using Notification.Wpf.Base;
using Notification.Wpf.Base.Options;
using Notification.Wpf.Classes;

namespace FendeVel.Utilities.WPF.Notifications
{
    /// <summary>Служба уведомлений</summary>
    public static class Notifier
    {
        /// <summary>
        /// Created once when the type initializes and used by every method, so all notifications
        /// share the same areas and display queue.
        /// </summary>
        private static readonly NotificationManager __NotificationManager = new NotificationManager();

        /// <summary>
        /// The static constructor runs once, before the first member is used. It ties the localized
        /// resource strings to the UI culture of whichever thread touches Notifier first.
        /// </summary>
        static Notifier() => Properties.Resources.Culture = Thread.CurrentThread.CurrentUICulture;

        /// <summary>Отобразить уведомление с текстом исключения</summary>
        /// <param name="e">Исключение</param>
        public static void Show([NotNull] Exception e) =>
            Show(string.Format("{0}\n\r{1}", e.Message, e), NotifyType.Error, default, TimeSpan.MaxValue, "", RowsCountWhenTrim: 5);

        /// <summary>Отобразить уведомление с текстом исключения</summary>
        /// <param name="SubMessage">Дополнительный текст перед исключением</param>
        /// <param name="e">Исключение</param>
        public static void Show(string SubMessage, [NotNull] Exception e) =>
            Show(string.Format("{0}{1}\n\r{2}", SubMessage, e.Message, e), NotifyType.Error, default, TimeSpan.MaxValue, "", RowsCountWhenTrim: 5);

        /// <summary>
        /// Uses the defaults of the general Show: no title, no buttons and a null display time.
        /// </summary>
        public static void ShowCancellation() =>
            Show(Properties.Resources.Operation_was_cancelled, NotifyType.Warning);

        /// <summary>
        /// Offers to open a report file or its folder. When a flag is false, both the handler and
        /// the text are null, so ShowButtonWindow adds no action for that button.
        /// </summary>
        public static void ShowFilePopUpMessage(string FilePath, bool ShowFile = true, bool ShowDirectory = true, NotificationImage image = null)
        {
            var msg = Properties.Resources.Open_the_file + "?";
            var title = Properties.Resources.str_Report;
            // Any failure while starting the file is reported through Show(Exception), which gives
            // an error notification with TimeSpan.MaxValue.
            RoutedEventHandler Left_Button = ShowFile ? (_, __) =>
            {
                try { Process.Start(FilePath); }
                catch (Exception e) { Show(e); }
            } : default;
            var Left_Button_Text = ShowFile ? Properties.Resources.Open_the_file : default;
            RoutedEventHandler Right_Button = ShowDirectory ? (_, __) =>
            {
                // GetDirectoryName returns null for a root or null path. The throw is inside the
                // try, so that case also becomes an error notification instead of escaping the
                // handler.
                try { Process.Start(System.IO.Path.GetDirectoryName(FilePath) ?? throw new ArgumentNullException(nameof(FilePath), "Имя файла не может быть null")); }
                catch (Exception e) { Show(e); }
            } : default;
            var Right_Button_Text = ShowDirectory ? Properties.Resources.Open_the_folder : default;
            ShowButtonWindow(msg, title, Left_Button, Left_Button_Text, Right_Button, Right_Button_Text, Image: image);
        }

        /// <summary>Показать уведомление</summary>
        /// <param name="Message">Сообщение</param>
        /// <param name="MessageType">Тип сообщения</param>
        /// <param name="Title">Заголовок</param>
        /// <param name="TimeSpan">Время на отображение</param>
        /// <param name="AreaName">Наименование области</param>
        /// <param name="TrimType">Тип сокращения текста</param>
        /// <param name="RowsCountWhenTrim">Количество строк для сокращения</param>
        /// <param name="OnClick">Выполняемое действие по клику по области</param>
        /// <param name="OnClose">Выполняемое действие при закрытии</param>
        /// <param name="LeftButtonOnClick">Действие, выполняемое по нажатию левой кнопки в области уведомлений</param>
        /// <param name="LeftButtonText">Текст кнопки в левой части области уведомлений</param>
        /// <param name="RightButtonOnClick">Действие, выполняемое по нажатию правой кнопки в области уведомлений</param>
        /// <param name="RightButtonText">Текст кнопки в правой части области уведомлений</param>
        public static void Show(string Message, NotifyType MessageType = NotifyType.Notification, [CanBeNull] string Title = null, [CanBeNull] TimeSpan? TimeSpan = default, string AreaName = "", NotificationTextTrimType TrimType = NotificationTextTrimType.AttachIfMoreRows, uint RowsCountWhenTrim = 2, Action OnClick = null, Action OnClose = null, Action LeftButtonOnClick = null, string LeftButtonText = null, Action RightButtonOnClick = null, string RightButtonText = null, bool CloseOnClick = true, NotificationImage Image = null)
        {
            // Every message is written to the trace output before it is displayed, including ones
            // from the exception overloads.
            Trace.WriteLine($"WELVOTEC.Notifycation({MessageType}):{Message}");
            // Four values map one-to-one. Any other NotifyType value falls through to Information.
            var notify_type = MessageType switch
            {
                NotifyType.Success => NotificationType.Success,
                NotifyType.Warning => NotificationType.Warning,
                NotifyType.Error => NotificationType.Error,
                NotifyType.Notification => NotificationType.Notification,
                _ => NotificationType.Information,
            };

            // By default the text is trimmed only past 2 rows. The exception overloads raise this
            // to 5, so a stack trace shows five rows until it is expanded.
            var content = new NotificationContent
            {
                Title = Title,
                Message = Message,
                Type = notify_type,
                LeftButtonAction = LeftButtonOnClick,
                LeftButtonContent = LeftButtonText,
                RightButtonAction = RightButtonOnClick,
                RightButtonContent = RightButtonText,
                Image = Image,
                TrimType = TrimType,
                RowsCount = RowsCountWhenTrim,
                CloseOnClick = CloseOnClick
            };

            // CloseOnClick is given both in the content and to the manager call. TimeSpan, which
            // may be null, is passed on as is.
            __NotificationManager.Show(content, AreaName, TimeSpan, OnClick, OnClose, CloseOnClick);
        }

        /// <summary>
        /// Turns RoutedEventHandler delegates into the plain Actions that NotificationContent
        /// expects. Each one is invoked with a null sender and null event args, so handlers passed
        /// here must not read either of them.
        /// </summary>
        public static void ShowButtonWindow(
            string Message,
            [CanBeNull] string Title = null,
            [CanBeNull] RoutedEventHandler LeftButton = null, string LeftButtonContent = null,
            [CanBeNull] RoutedEventHandler RightButton = null, string RightButtonContent = null,
            TimeSpan? TimeSpan = default,
            string AreaName = "",
            NotificationImage Image = null)
        {
            var content = new NotificationContent
            {
                Title = Title,
                Message = Message,
                Type = NotificationType.Notification,
                LeftButtonAction = LeftButton is null ? null : new Action(() => LeftButton(default, default)),
                LeftButtonContent = LeftButtonContent,
                RightButtonAction = RightButton is null ? null : new Action(() => RightButton(default, default)),
                RightButtonContent = RightButtonContent,
                Image = Image
            };

            // Has no click or close callbacks, and closeOnClick is false. Clicking the body does
            // not dismiss the notification, so the buttons stay usable.
            __NotificationManager.Show(content, AreaName, TimeSpan, default, default, false);
        }

        public static void ShowContentWindow([NotNull] object Content, TimeSpan TimeSpan = default, string AreaName = "", bool CloseOnClick = true)
        {
            // A TimeSpan of zero is the default and means 5 seconds, so zero cannot be requested.
            // For example, ShowContentWindow(view) shows the view for 5 s.
            if (TimeSpan == default) TimeSpan = System.TimeSpan.FromSeconds(5);
            // Content is sent to the manager as a raw object, so any WPF content or view model can
            // be shown.
            if (Content is null) throw new ArgumentNullException(nameof(Content));
            __NotificationManager.Show(Content, AreaName, TimeSpan, default, default, CloseOnClick);
        }

        /// <summary>Отобразить окно прогресса</summary>
        /// <param name="Title">Заголовок</param>
        /// <param name="ShowCancelButton">Отображать кнопку отмены?</param>
        /// <param name="ShowProgress">Отображать прогресс?</param>
        /// <param name="AreaName">Область уведомлений</param>
        /// <param name="TrimText">Сокращать текст?</param>
        /// <param name="DefaultRowsCount">Количество строк, допустимых при сокращении</param>
        /// <param name="BaseWaitingMessage">Сообщение при ожидании</param>
        /// <returns>Функция изменения прогресса с возвращаемым значением в случае успеха</returns>
        public static NotifierProgress<(double? Percent, string Message, string WaitingMessage, bool? IsCanceled)> ShowProgressBar(
            string Title = null,
            bool ShowCancelButton = true,
            bool ShowProgress = true,
            string AreaName = "",
            bool TrimText = false,
            uint DefaultRowsCount = 1,
            string BaseWaitingMessage = null)
        {
            Trace.WriteLine("WELVOTEC.Notifycation(StartProcess):" + Title);
            // Only null is replaced by the localized waiting text. An empty string is kept as
            // given.
            BaseWaitingMessage ??= Properties.Resources.Calculation_of_waiting_time;
            // The returned progress object is how the caller reports percent, message and waiting
            // text, and how it learns about cancellation.
            return __NotificationManager.ShowProgressBar(Title, ShowCancelButton, ShowProgress, AreaName, TrimText, DefaultRowsCount, BaseWaitingMessage);
        }

        public static void ShowDataWindow(string Title, string Message)
        {
            // Type is not set here, so the content keeps its default type. Only Title and Message
            // reach the view.
            var content = new NotificationContent { Title = Title, Message = Message };
            // Invoke runs synchronously on the application's dispatcher, so background threads can
            // call this method. The caller waits only until the window is created, because Show is
            // not modal.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // WindowStyle.None removes the title bar and its buttons, so dragging and
                // maximizing are handled by the mouse events below.
                var window = new Window
                {
                    Content = new global::Notifications.Wpf.View.TextContentView { DataContext = content },
                    Title = "Message",
                    Height = 500,
                    Width = 650,
                    WindowStyle = WindowStyle.None
                };
                // DragMove is called only for the left button, because it requires that button to
                // be pressed.
                window.MouseDown += (Sender, Args) => { if (Args.ChangedButton == MouseButton.Left) window.DragMove(); };
                // A double-click switches between Maximized and Normal. A minimized window is left
                // as it is.
                window.MouseDoubleClick += (Sender, Args) =>
                { if (window.WindowState == WindowState.Maximized) window.WindowState = WindowState.Normal; else if (window.WindowState == WindowState.Normal) window.WindowState = WindowState.Maximized; };
                window.Show();
            });
        }
    }
}
