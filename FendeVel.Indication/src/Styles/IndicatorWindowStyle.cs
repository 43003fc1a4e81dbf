/*
 * Code-behind handlers for a custom window template: title-bar dragging, double-click maximize,
 * the icon's system menu, minimize, close and edge resizing. Each handler reaches its window
 * through InvokeAsWindow, so it does nothing unless the sender sits directly in a Window's control
 * template. Edge handlers hand resizing to Windows by sending a system sizing command that carries
 * the edge in its low bits. Title-bar moves restore a maximized window before dragging it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using JetBrains.Annotations;

namespace FendeVel.Indication.Styles
{
    public sealed partial class IndicatorWindowStyle
    {
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_SIZE = 0xF000;
        private const int SC_KEYMENU = 0xF100;

        /// <summary>
        /// These values are added to SC_SIZE in DragSize and follow the Win32 edge numbering, so
        /// changing them changes which border moves.
        /// </summary>
        private enum SizingAction
        {
            West = 1,
            East = 2,
            North = 3,
            NorthWest = 4,
            NorthEast = 5,
            South = 6,
            SouthWest = 7,
            SouthEast = 8,
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        #region На краю

        [UsedImplicitly]
        private void OnSizeSouth(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.South);

        [UsedImplicitly]
        private void OnSizeNorth(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.North);

        [UsedImplicitly]
        private void OnSizeEast(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.East);

        [UsedImplicitly]
        private void OnSizeWest(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.West);

        [UsedImplicitly]
        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.NorthWest);

        [UsedImplicitly]
        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.NorthEast);

        [UsedImplicitly]
        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.SouthEast);

        [UsedImplicitly]
        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e) => OnSize(sender, SizingAction.SouthWest);

        private void OnSize(object sender, SizingAction action)
        {
            // Only a held left button starts resizing, and maximized or minimized windows are left
            // alone below.
            if (Mouse.LeftButton != MouseButtonState.Pressed) return;
            sender.InvokeAsWindow(w =>
            {
                if (w.WindowState != WindowState.Normal) return;
                DragSize(w.GetWindowHandle(), action);
            });
        }
        #endregion

        [UsedImplicitly]
        private void MaxButtonClick(object sender, RoutedEventArgs e) => sender.InvokeAsWindow(w => w.WindowState = w.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);

        [UsedImplicitly]
        private void TitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click toggles maximize; a single press with the left button starts a window
            // drag.
            if (e.ClickCount > 1)
                MaxButtonClick(sender, e);
            else
                if (e.LeftButton == MouseButtonState.Pressed) 
                sender.InvokeAsWindow(w => w.DragMove());
        }

        [UsedImplicitly]
        private void IconMouseLeftButtonDown(object? Sender, MouseButtonEventArgs E)
        {
            // Double-clicking the icon closes the window; a single click opens its system menu
            // through SC_KEYMENU with a space character.
            if (E.ClickCount > 1)
                Sender.InvokeAsWindow(w => w.Close());
            else
                Sender.InvokeAsWindow(w => SendMessage(w.GetWindowHandle(), WM_SYSCOMMAND, (IntPtr) SC_KEYMENU, (IntPtr) ' '));
        }

        [UsedImplicitly]
        private void MinButtonClick(object? Sender, RoutedEventArgs E) => Sender.InvokeAsWindow(w => w.WindowState = WindowState.Minimized);

        [UsedImplicitly]
        private void CloseButtonClick(object? Sender, RoutedEventArgs E) => Sender.InvokeAsWindow(w => w.Close());

        [UsedImplicitly]
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;

            sender.InvokeAsWindow(window =>
            {
                // Only a maximized window is restored here; normal windows are moved by the
                // title-bar press handler instead.
                if (window.WindowState != WindowState.Maximized) return;

                window.BeginInit();
                var location = e.MouseDevice.GetPosition(window);

                // Width minus 80, never below 40, so the ratio computed below never divides by
                // zero.
                var maximizedWidth = Math.Max(window.ActualWidth - 80, 40);

                window.WindowState = WindowState.Normal;

                // ActualWidth is read again after the state change. Example: maximized width 1920
                // gives 1840, restored width 800 gives 720, and a cursor at X 1000 sets Left to
                // 960 × (1 − 720/1840) ≈ 584.
                var normalWidth = Math.Max(window.ActualWidth - 80, 40);

                // Вычисляем размер остаточного плавающего окна относительно предыдущего масштабированного и
                // вычисляем новое левато верхнее положение окна относительно позиции курсора
                window.Left = (location.X - 40) * (1 - normalWidth / maximizedWidth);
                window.Top = -7;

                // EndInit closes the batch opened by BeginInit before DragMove takes over the
                // mouse until the button is released.
                window.EndInit();
                window.DragMove();
            });
        }

        private void DragSize(IntPtr handle, SizingAction sizingAction)
        {
            // The edge rides in wParam as SC_SIZE plus the SizingAction number; SouthEast, for
            // example, gives 0xF008.
            SendMessage(handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)sizingAction), IntPtr.Zero);
            SendMessage(handle, 0x202, IntPtr.Zero, IntPtr.Zero);
        }

        [UsedImplicitly]
        private void MouseTest(object Sender, MouseButtonEventArgs MouseButtonEventArgs)
        {
            ((FrameworkElement) Sender).Visibility = Visibility.Hidden;
            Debug.WriteLine(MouseButtonEventArgs.GetPosition((FrameworkElement) Sender));
        }
    }
}
