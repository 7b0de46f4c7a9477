/*
 * Plugs the book management feature into the host through IModule under the key "Books", with
 * IsDefault true and RequiresAdmin false. RegisterServices adds the repository, the service and
 * the list view model as transient services. CreateView then resolves the view model from the
 * provider passed to the constructor and wraps it in a new BookManagerView.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Dorrira.Core.Interfaces;
using Dorrira.Modules.Books.Repositories;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Services;
using Dorrira.Modules.Books.ViewModels;
using Dorrira.Modules.Books.Views;
using System.Windows.Controls;

public class BooksModule : IModule
{
    private readonly IServiceProvider _provider;

    public string ModuleKey => "Books";
    public bool RequiresAdmin => false;
    public bool IsDefault => true;
    public string Name => "Buchverwaltung";

    public BooksModule(IServiceProvider provider)
    {
        _provider = provider;
    }

    public void RegisterServices(IServiceCollection services)
    {
        services.AddTransient<IBookRepository, BookRepository>();
        services.AddTransient<IBookService, BookService>();
        services.AddTransient<BookManagerViewModel>();
    }

    public UserControl CreateView()
    {
        Console.WriteLine("[BOOKS] CreateView() aufgerufen");
        // GetRequiredService throws if the view model is not registered in this provider.
        var vm = _provider.GetRequiredService<BookManagerViewModel>();
        Console.WriteLine("[BOOKS] ViewModel erzeugt");
        return new BookManagerView(vm);
    }
}
