// Пример: выполняет роль хоста, который загружает модуль расширения.
using ClientModels.Main.Menus;
using ClientModelsPrivate.Main.Menus;
using CommonTools.Extensions;
using ExtensionModules.Interfaces;
using ExtensionModules.Interfaces.Extensions;
using FlowControl.Core;
using Microsoft.Extensions.DependencyInjection;
using ModelsShared.Common.Menus;
using Parus.Common.Context.Providers;
using Parus.Common.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BalanceExtension.Example
{
    /// <summary>
    /// Runs an extension module from the command line as a host would, in one of three modes chosen
    /// by the first argument. With "menu", it builds a menu from the given top item names and
    /// prints the tree that the module's processors return. With "open", it runs a menu item's
    /// action sequence using key=value settings and prints what reached the client. With anything
    /// else, it prints each script path the module registers, followed by that script's embedded
    /// text. ProcessMenu, Open and ReadScript are also called directly by the tests; any caught
    /// exception gives exit code 1 with only its message on stderr.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments are not checked: with no arguments, or with "menu" or "open" but no second
        /// argument, the array index throws IndexOutOfRangeException, which the catch below turns
        /// into exit code 1.
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            var module = new Module();
            Console.WriteLine($"{module.ModuleName} {module.AuthorInfo}");
            try
            {
                if (args[0] == "menu")
                {
                    // For "menu Balance X Y" the menu name is Balance and the top items are X and
                    // Y; Print starts at the root's children, so the empty root node itself is
                    // never printed.
                    Print(ProcessMenu(module, args[1], args.Skip(2)).Root, "");
                }
                else if (args[0] == "open")
                {
                    // Each argument is split at its first '=' only, so "A=b=c" gives key A and
                    // value "b=c". An argument without '=' makes x[1] throw, and a repeated key
                    // makes ToDictionary throw; both end with exit code 1.
                    var settings = args.Skip(2).Select(x => x.Split('=', 2)).ToDictionary(x => x[0], x => x[1]);
                    // If no activity called SendToClient, Open returns null and this loop throws,
                    // which also ends with exit code 1.
                    foreach (var (key, value) in await Open(module, args[1], settings))
                    {
                        Console.WriteLine($"{key}: {value}");
                    }
                }
                else
                {
                    // The Scripts delegates are invoked here, and paths from every script hook are
                    // printed in hook order.
                    foreach (var path in module.Hooks.OfType<SystemScriptResourcesHook>().SelectMany(x => x.Scripts()))
                    {
                        Console.WriteLine(path + "\n" + ReadScript(module, path));
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        /// <summary>
        ///  Применяет обработчики модуля к меню с заданными узлами верхнего уровня.
        /// </summary>
        public static IMainMenu ProcessMenu(ExtensionModuleBase module, string menuName, IEnumerable<string> topItemNames)
        {
            IMainMenu menu = new MainMenu();
            // Each top node gets only a Name; Caption stays null, IsSeparator is false and
            // Children starts empty.
            menu.Root.Children.AddRange(topItemNames.Select(x => new MainMenuItemNode { Value = new MainMenuItem { Name = x } }));
            // Only processors whose MainMenuName equals menuName exactly (case-sensitive) run, in
            // hook list order, each receiving the previous result: two matching hooks p1 and p2
            // give p2(p1(menu)). When none match, the untouched menu is returned.
            return module.Hooks.OfType<MainMenuProcessorHook>().Where(x => x.MainMenuName == menuName).Aggregate(menu, (m, x) => x.Processor(m));
        }

        /// <summary>
        ///  Выполняет последовательность пункта меню и возвращает то, что получил клиент.
        /// </summary>
        public static async Task<Dictionary<string, object>> Open(ExtensionModuleBase module, string itemName, Dictionary<string, string> settings)
        {
            // A session is built only when UserName is present, with CompanyName and SessionIdent
            // null if absent; otherwise the provider below holds null.
            var session = settings.TryGetValue("UserName", out var userName)
                ? new ParusSessionContext { UserName = userName, CompanyName = settings.GetValueOrDefault("CompanyName"), SessionIdent = settings.GetValueOrDefault("SessionIdent") }
                : null;
            // The whole settings dictionary, session keys included, is exposed as options;
            // activities that the sequence constructs receive these same singleton instances.
            var services = new ServiceCollection()
                .AddSingleton<IOptionsProvider>(new OptionsProvider(settings))
                .AddSingleton<IParusSessionContextProvider>(new SessionContextProvider(session))
                .BuildServiceProvider();
            var client = new ClientContext();
            // The first hook containing the item name wins, and First throws
            // InvalidOperationException when none does. Each call of the builder produces the
            // sequence that then runs against this client context.
            await module.Hooks.OfType<MainMenuItemBuilderHook>().First(x => x.Builders.ContainsKey(itemName)).Builders[itemName]().Execute(services, client);
            // This holds the dictionary from the last SendToClient call, or null if none was made.
            return client.Parameters;
        }

        /// <summary>
        ///  Читает скрипт из ресурсов сборки модуля, как хост.
        /// </summary>
        public static string ReadScript(ExtensionModuleBase module, string path)
        {
            // The resource is looked up in the assembly of the module's concrete type, so path
            // must be a full manifest resource name. An unknown name gives a null stream, and
            // StreamReader then throws ArgumentNullException.
            using var reader = new StreamReader(module.GetType().Assembly.GetManifestResourceStream(path));
            return reader.ReadToEnd();
        }

        private static void Print(MainMenuItemNode node, string indent)
        {
            foreach (var child in node.Children)
            {
                // A null or empty Caption leaves a trailing space after the name, which TrimEnd
                // removes; each nesting level adds two spaces of indent.
                Console.WriteLine(indent + (child.Value.IsSeparator ? "---" : $"{child.Value.Name} {child.Value.Caption}".TrimEnd()));
                Print(child, indent + "  ");
            }
        }
    }
}
