/*
 * Answers modal dialogs from inside the call that opens them: a 50 ms Windows Forms timer ticks
 * within the ShowDialog message loop and hands each newly visible form whose type name matches the
 * next expected answer to that answer. Find, Click and Message reach controls by name inside a
 * form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// Answers the modal dialogs that a call opens, as a user would: each answer takes the next
    /// form of its type that shows, in order.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// Answers alternate a form type name and an Action&lt;Form&gt;; an odd count throws at
        /// answers[i + 1] before the call runs.
        /// </summary>
        public static void Answer(Action call, params object[] answers)
        {
            Queue<KeyValuePair<string, Action<Form>>> pending = new Queue<KeyValuePair<string, Action<Form>>>();
            for (int i = 0; i < answers.Length; i += 2)
                pending.Enqueue(new KeyValuePair<string, Action<Form>>((string)answers[i], (Action<Form>)answers[i + 1]));
            // Holds answered forms, so no later or re-entrant tick answers the same form twice.
            HashSet<Form> seen = new HashSet<Form>();
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // A dialog left open past the deadline fails the test instead of hanging it.
                if (DateTime.Now > deadline)
                {
                    failure = failure ?? new TimeoutException("Dialogs still open; answers left: " + pending.Count);
                    foreach (Form form in new List<Form>(EachOpenForm()))
                        form.Close();
                }
                foreach (Form form in new List<Form>(EachOpenForm()))
                {
                    // Only the head of the queue is tried, by simple type name; a form of any
                    // other type stays open unanswered.
                    if (pending.Count == 0 || !form.Visible || seen.Contains(form) || form.GetType().Name != pending.Peek().Key)
                        continue;
                    seen.Add(form);
                    try
                    {
                        // Dequeued before the answer runs, so dialogs that the answer itself opens
                        // are matched against the next entry.
                        pending.Dequeue().Value(form);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                        // Closing the form lets its ShowDialog return, so call finishes and the
                        // first failure is rethrown below.
                        form.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                call();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (failure != null)
                throw new Exception("A dialog's answer failed", failure);
            // A dialog that never appeared leaves its answer queued and fails here.
            Assert.Empty(pending);
        }

        static IEnumerable<Form> EachOpenForm()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Searches nested controls; with no match, indexing [0] throws.
            return (T)root.Controls.Find(name, true)[0];
        }

        public static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        /// <summary>
        /// The text of a CustomMessageBox.
        /// </summary>
        public static string Message(Form messageBox)
        {
            return Find<Label>(messageBox, "labelText").Text;
        }
    }
}
