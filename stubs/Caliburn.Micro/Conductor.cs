// Stand-in for Caliburn.Micro 3's Conductor<T>.Collection.OneActive: a screen that keeps one child screen active.
namespace Caliburn.Micro
{
    /// <summary>
    /// Holds the conductor kinds for items of type <typeparamref name="T"/>.
    /// </summary>
    public static class Conductor<T> where T : class
    {
        /// <summary>
        /// Conductors of a collection of items.
        /// </summary>
        public static class Collection
        {
            /// <summary>
            /// A screen that keeps one item active: the item is active while the conductor is, and is closed with it.
            /// </summary>
            public class OneActive : Screen
            {
                private T activeItem;

                /// <summary>
                /// The item that is active now.
                /// </summary>
                public T ActiveItem
                {
                    get { return activeItem; }
                    private set
                    {
                        activeItem = value;
                        NotifyOfPropertyChange(() => ActiveItem);
                    }
                }

                /// <summary>
                /// Deactivates the active item and makes <paramref name="item"/> the active one; it is
                /// activated now if the conductor is active, else when the conductor activates.
                /// </summary>
                public virtual void ActivateItem(T item)
                {
                    if (item != null && item.Equals(ActiveItem))
                    {
                        if (IsActive)
                        {
                            (item as IActivate)?.Activate();
                        }
                        return;
                    }

                    (ActiveItem as IDeactivate)?.Deactivate(false);
                    if (item is Screen screen)
                    {
                        screen.Parent = this;
                        screen.CloseView = dialogResult => DeactivateItem(item, true);
                    }
                    if (IsActive)
                    {
                        (item as IActivate)?.Activate();
                    }
                    ActiveItem = item;
                }

                /// <summary>
                /// Deactivates <paramref name="item"/>; with <paramref name="close"/> it is closed, if its
                /// CanClose allows, and is no longer the active item.
                /// </summary>
                public virtual void DeactivateItem(T item, bool close)
                {
                    if (item == null)
                    {
                        return;
                    }
                    if (!close)
                    {
                        (item as IDeactivate)?.Deactivate(false);
                        return;
                    }

                    Screen screen = item as Screen;
                    if (screen == null)
                    {
                        CloseItem(item);
                        return;
                    }
                    screen.CanClose(canClose =>
                    {
                        if (canClose)
                        {
                            CloseItem(item);
                        }
                    });
                }

                private void CloseItem(T item)
                {
                    (item as IDeactivate)?.Deactivate(true);
                    if (item.Equals(ActiveItem))
                    {
                        ActiveItem = null;
                    }
                    if (item is Screen screen)
                    {
                        screen.Parent = null;
                        screen.CloseView = null;
                    }
                }

                /// <summary>
                /// Activates the active item with the conductor.
                /// </summary>
                protected override void OnActivate()
                {
                    (ActiveItem as IActivate)?.Activate();
                }

                /// <summary>
                /// Deactivates the active item with the conductor (closing it when the conductor closes).
                /// </summary>
                protected override void OnDeactivate(bool close)
                {
                    (ActiveItem as IDeactivate)?.Deactivate(close);
                }
            }
        }
    }
}
