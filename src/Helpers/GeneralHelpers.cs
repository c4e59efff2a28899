/*
 * Runs callbacks on the caller's UI thread after a delay and lets pending WPF work run. Each Delay
 * overload captures the calling thread's dispatcher, sleeps on a worker task, then posts the
 * callback back to that dispatcher. Delay returns at once and the callback runs later. UpdateUi
 * blocks until queued background-priority work has been processed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

/**
 * Class: GeneralHelpers
 * 
 * Purpose: Defines functions that can be used in any part of Overload
 **/
namespace Overload2020.Helpers
{
    internal class GeneralHelpers
    {
        public static void Delay(Action function, int milliseconds)
        {
            // Captured before the task starts because, read inside the task, CurrentDispatcher
            // would give the worker thread a dispatcher with no running message loop, and the
            // callback would never run.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            new Task(() =>
            {
                // The sleep holds a thread-pool thread for the whole delay, not the UI thread.
                Thread.Sleep(milliseconds);
                dispatcher.BeginInvoke(function);
            }).Start();
        }

        public static void UpdateUi()
        {
            // Returns without effect when no WPF Application exists.
            if (Application.Current == null) return;

            // Invoking an empty delegate at Background priority waits until higher-priority queued
            // work such as layout and rendering has run, so the screen can refresh in the middle
            // of a long method.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { }));
        }

        public static void Delay(Action<TextBlock, Color> function, int milliseconds, TextBlock textBlock, Color color)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            new Task(() =>
            {
                Thread.Sleep(milliseconds);
                // BeginInvoke passes textBlock and color as the callback's two arguments, in that
                // order.
                dispatcher.BeginInvoke(function, textBlock, color);
            }).Start();
        }

        public static void Delay(Action<Border, Color> function, int milliseconds, Border border, Color color)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            new Task(() =>
            {
                Thread.Sleep(milliseconds);
                dispatcher.BeginInvoke(function, border, color);
            }).Start();
        }
    }
}
