/*
 * Maps view-model types to view types in one static dictionary; Register overwrites any earlier
 * pair for the same view model, and ResolveView returns null for a type that was never registered.
 */
using System;
using System.Collections.Generic;

namespace Dorrira.UI.Infrastructure
{
    public static class ViewLocator
    {
        private static readonly Dictionary<Type, Type> _viewMap = new();

        public static void Register<TViewModel, TView>()
        {
            _viewMap[typeof(TViewModel)] = typeof(TView);
        }

        public static Type? ResolveView(Type viewModelType)
        {
            return _viewMap.TryGetValue(viewModelType, out var viewType) ? viewType : null;
        }
    }
}
