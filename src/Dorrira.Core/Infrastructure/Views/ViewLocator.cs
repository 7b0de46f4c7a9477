/*
 * Process-wide registry mapping each view-model type to a UserControl type, then building a new
 * view whose DataContext is the given view model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dorrira.Core.Infrastructure
{
    public static class ViewLocator
    {
        private static readonly Dictionary<Type, Type> _map = new();

        public static void Register<TViewModel, TView>()
            where TView : UserControl
        {
            // A second registration for the same view model replaces the first.
            _map[typeof(TViewModel)] = typeof(TView);
        }

        public static UserControl Resolve(object viewModel)
        {
            var vmType = viewModel.GetType();

            // Lookup uses the exact runtime type, so a derived view model needs its own
            // registration; the created view type needs a public parameterless constructor.
            if (!_map.TryGetValue(vmType, out var viewType))
                throw new InvalidOperationException($"Keine View für ViewModel '{vmType.Name}' registriert.");

            var view = (UserControl)Activator.CreateInstance(viewType)!;
            view.DataContext = viewModel;

            return view;
        }
    }
}
