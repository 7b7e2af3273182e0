/*
 * Bindable wrapper around a value of type T with a list of validation rules. Setting Value calls
 * an optional callback and raises a change notification. Validate runs every rule against the
 * current Value, stores the failing rules' messages in Errors, and sets IsValid from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CommonUI.ViewModels;

namespace CommonUI.Validations
{
    public class ValidatableObject<T> : ExtendedBindableObject, IValidity
    {
        private readonly List<IValidationRule<T>> _validations;
        private List<string> _errors;
        private T _value;
        private bool _isValid;
        private Action _callback;

        public List<IValidationRule<T>> Validations
        { get { return _validations; } }

        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                // The callback runs before bindings are told that Value changed.
                PropertyChangedCallback?.Invoke();
                RaisePropertyChanged(() => Value);
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public Action PropertyChangedCallback
        {
            get { return _callback; }
            set { _callback = value; }
        }

        public ValidatableObject()
        {
            _isValid = true;
            _errors = new List<string>();
            _validations = new List<IValidationRule<T>>();
        }

        public bool Validate()
        {
            Errors.Clear();

            // The query streams each rule through Check and then reads its ValidationMessage. A
            // rule that rewrites its message inside Check therefore reports the message from this
            // run.
            var validationErrors = _validations
                .Where(v => !v.Check(Value))
                .Select(v => v.ValidationMessage);

            // Errors gets a new list and raises a change notification, so the bound view
            // refreshes.
            Errors = validationErrors.ToList();

            IsValid = !Errors.Any();

            return IsValid;
        }
    }
}
