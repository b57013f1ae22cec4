using GalaSoft.MvvmLight;

namespace SyraLix.Logic.Validation
{
    /// <summary>
    /// Base class for view models that check their own fields and expose the resulting errors to
    /// bindings.
    /// </summary>
    public abstract class ValidationBase : ViewModelBase
    {
        private ValidationErrors validationErrors;

        /// <summary>
        /// Override this to check the validity of the entity and add validation errors to the ValidationErrors collection.
        /// </summary>
        protected abstract void ValidateSelf();

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        protected ValidationBase()
        {
            // Created here so derived classes and bindings never see a null error collection.
            this.ValidationErrors = new ValidationErrors();
        }

        /// <summary>
        /// Contains a collection of all current validation error messages.
        /// </summary>
        public ValidationErrors ValidationErrors
        {
            get { return validationErrors; }
            // Set raises a change notification, so bindings follow a replaced collection.
            set { Set(ref validationErrors, value); }
        }

        /// <summary>
        /// Contains True if the business entity has been validated and is correct, otheriwse False (dont forget to call the Validate method before checking the IsValid property!).
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Validates the business entity. Dont forget to call this before checking the IsValid property!
        /// </summary>
        public void Validate()
        {
            // Clean all current validation errors
            this.ValidationErrors.Clear();

            // Let the derived class validate all its rules
            this.ValidateSelf();

            // Entity is valid if there are no validation errors
            IsValid = this.ValidationErrors.IsValid;
            // IsValid has a private auto setter that raises nothing, so the change is raised by
            // hand once validation has finished.
            RaisePropertyChanged("IsValid");
            RaisePropertyChanged("ValidationErrors");
        }
    }
}
