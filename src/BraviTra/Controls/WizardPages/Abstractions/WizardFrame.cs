using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages.Abstractions
{
    /// <summary>
    /// Shows one wizard page at a time and keeps the pages in a stack: the ones before the current
    /// page can be gone back to, the ones after it gone forward to.
    /// </summary>
    public abstract class WizardFrame<TPage> : ContentView, IDisposable where TPage : View
    {
        private int currentIndex = -1;

        public List<TPage> NavigationStack { get; } = new List<TPage>();

        public TPage CurrentPage => currentIndex >= 0 && currentIndex < NavigationStack.Count ? NavigationStack[currentIndex] : null;

        /// <summary>
        /// Shows the page after the current one, dropping any pages that were ahead of it. A
        /// retained page is kept on its own: the pages before it are dropped, so there is no way
        /// back from it.
        /// </summary>
        public void Navigate(TPage page, bool retain = false)
        {
            var oldPage = CurrentPage;
            ClearForwardStack();
            if (retain)
            {
                NavigationStack.Clear();
            }

            NavigationStack.Add(page);
            currentIndex = NavigationStack.Count - 1;
            Navigate(oldPage, page);
        }

        public void ClearForwardStack()
        {
            if (currentIndex + 1 < NavigationStack.Count)
            {
                NavigationStack.RemoveRange(currentIndex + 1, NavigationStack.Count - currentIndex - 1);
            }
        }

        public void GoForward() => MoveTo(currentIndex + 1);

        public void GoBack() => MoveTo(currentIndex - 1);

        /// <summary>Goes back to the last page of the given type before the current one.</summary>
        public void GoBack<T>() where T : TPage
        {
            var index = NavigationStack.FindLastIndex(Math.Max(currentIndex - 1, 0), page => page is T);
            MoveTo(index);
        }

        private void MoveTo(int index)
        {
            if (index < 0 || index >= NavigationStack.Count || index == currentIndex)
            {
                return;
            }

            var oldPage = CurrentPage;
            currentIndex = index;
            Navigate(oldPage, CurrentPage);
        }

        protected virtual void Navigate(TPage oldPage, TPage newPage)
        {
            Content = newPage;
        }

        public virtual void Dispose()
        {
            NavigationStack.Clear();
            currentIndex = -1;
            Content = null;
        }
    }
}
