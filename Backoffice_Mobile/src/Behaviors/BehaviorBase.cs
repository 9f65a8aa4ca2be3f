using Xamarin.Forms;

namespace Backoffice_Mobile.Behaviors
{
    /// <summary>
    /// Mirrors the attached object's BindingContext onto the behavior, so bindings set on the
    /// behavior resolve against the same context.
    /// </summary>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        /// <summary>
        /// Called when [attached to].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            // This is set before BindingContext is assigned below, because that assignment raises
            // OnBindingContextChanged, which reads AssociatedObject.
            AssociatedObject = bindable;

            // A null context is skipped here and is picked up later by the change handler.
            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        /// <summary>
        /// Called when [detaching from].
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            // The handler is removed before AssociatedObject is cleared, because the handler
            // dereferences it.
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        /// <summary>
        /// Called when [binding context changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            OnBindingContextChanged();
        }

        /// <summary>
        /// Called when [binding context changed].
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
