/*
 * Registers the module's hooks: a client script resource, main-menu processors that add report
 * items for the "Balance", "Monitoring" and "BudgAcntBalance" menus, and an item builder that maps
 * each added item name to a sequence running BalanceExternalLinkActivity. The Name given to a menu
 * item must match a key in the builder dictionary, or clicking the item runs nothing from this
 * module. Each anonymous object sets caption, unitCode and embedUrl, which are the names of the
 * activity constructor's string parameters. The two providers are not in these objects.
 */
using ClientModels.Main.Menus;
using ClientModelsPrivate.Main.Menus;
using CommonTools.Extensions;
using ExtensionModules.Interfaces;
using ExtensionModules.Interfaces.Extensions;
using FlowControl.Builder.Elements;
using ModelsShared.Common.Menus;
using System;
using System.Collections.Generic;
using System.Linq;
using BalanceExtension.Activities;

namespace BalanceExtension
{
    public class Module : ExtensionModuleBase
    {
        /// <summary>
        ///  Список перехватчиков, реализованных данным модулем расширения.
        /// </summary>
        private static readonly IList<IHook> _hooks = new List<IHook>
        {
            SystemScriptResourcesHook.Make(() => new string[]
            {
                "scripts/tab_listener.js",
            }),
            MainMenuProcessorHook.Make("Balance", BuildCompleteMenu),
            MainMenuProcessorHook.Make("Monitoring", BuildCompleteMenu),
            MainMenuProcessorHook.Make("BudgAcntBalance", BuildRestrictedMenu),

            MainMenuItemBuilderHook.Make(new Dictionary<string, Func<Sequence>>
            {
                {
                    "BalanceReportsMenuItem",
                    () => new Sequence()
                        .Add<BalanceExternalLinkActivity>(new { caption = "Первичные отчеты", unitCode = "BalanceReports", embedUrl = "embedded.html" })
                },
                {
                    "BalanceConsolidatedReportsMenuItem",
                    () => new Sequence()
                        .Add<BalanceExternalLinkActivity>(new { caption = "Сводные отчеты", unitCode = "BalanceConsolidatedReports", embedUrl = "embedded.html" })
                },
                {
                    "BalanceCompareReportMenuItem",
                    () => new Sequence()
                        .Add<BalanceExternalLinkActivity>(new { caption = "Протоколы сравнения отчетов", unitCode = "BalanceCompareReports", embedUrl = "embedded.html" })
                },
                {
                    "BalanceAboutBoxMenuItem",
                    () => new Sequence()
                        .Add<BalanceExternalLinkActivity>(new { caption = "Сведение отчетности Онлайн - О программе", unitCode = "stub", embedUrl = "aboutbox.html" })
                },
            }),
        };
        /// <summary>
        /// Used for the "Balance" and "Monitoring" menus. It appends a separator and the three
        /// report items to one top-level node, then the About item to another top-level node. A
        /// node is matched by its Name, and the lookup stops at the first match.
        /// </summary>
        private static IMainMenu BuildCompleteMenu(IMainMenu mainMenu)
        {
            // When no top-level node has this name, FirstOrDefault returns null and the
            // null-conditional skips the whole AddRange, so that part of the menu stays unchanged.
            // Items are appended after the node's existing children in array order.
            mainMenu.Root.Children.FirstOrDefault(x => x.Value.Name == "{EA4C0940-7381-4D02-BAC5-AA567EAAD93A}")?.Children
                .AddRange(new[]
                {
                    new MainMenuItemNode
                    {
                        // The separator has no Name, so it has no entry in the builder dictionary.
                        // It divides the added items from the node's existing children.
                        Value = new MainMenuItem { IsSeparator = true },
                    },
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceReportsMenuItem",
                            Caption = "Сведение отчетности Онлайн - Первичные отчеты",
                        },
                    },
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceConsolidatedReportsMenuItem",
                            Caption = "Сведение отчетности Онлайн - Сводные отчеты",
                        },
                    },
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceCompareReportMenuItem",
                            Caption = "Сведение отчетности Онлайн - Протоколы сравнения отчетов",
                        },
                    },
                });
            // This lookup is independent of the first one, so the About item is added even when
            // the reports node is missing, and it is skipped when this node is missing.
            mainMenu.Root.Children.FirstOrDefault(x => x.Value.Name == "{1A5BD3EF-36FA-4586-8038-ED2792F0D194}")?.Children.Add(
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceAboutBoxMenuItem",
                            Caption = "Сведение отчетности Онлайн - О программе...",
                        },
                    });
            // The same menu instance comes back, changed in place. Each call appends again, and
            // nothing checks whether these items are already there.
            return mainMenu;
        }
        /// <summary>
        /// Used for the "BudgAcntBalance" menu. It adds only the separator and the primary reports
        /// item, under a different top-level node than the complete menu uses, and it adds the same
        /// About item.
        /// </summary>
        private static IMainMenu BuildRestrictedMenu(IMainMenu mainMenu)
        {
            // As in the complete menu, a missing parent node makes the null-conditional skip these
            // additions without an error.
            mainMenu.Root.Children.FirstOrDefault(x => x.Value.Name == "{BA073333-DFBC-4BA3-8EA7-172F3F6B4FEE}")?.Children
                .AddRange(new[]
                {
                    new MainMenuItemNode
                    {
                        // The separator divides the primary reports item from the node's existing
                        // children and has no builder entry.
                        Value = new MainMenuItem { IsSeparator = true },
                    },
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceReportsMenuItem",
                            Caption = "Сведение отчетности Онлайн - Первичные отчеты",
                        },
                    },
                });
            // Both builders add the About item to this same node, so the About entry appears
            // whichever processor runs.
            mainMenu.Root.Children.FirstOrDefault(x => x.Value.Name == "{1A5BD3EF-36FA-4586-8038-ED2792F0D194}")?.Children.Add(
                    new MainMenuItemNode
                    {
                        Value = new MainMenuItem
                        {
                            Name = "BalanceAboutBoxMenuItem",
                            Caption = "Сведение отчетности Онлайн - О программе...",
                        },
                    });
            // The instance returned is the one passed in, with its children changed in place.
            return mainMenu;
        }

        /// <inheritdoc/>
        public override string ModuleName => "BalanceExtension";

        /// <inheritdoc/>
        public override string AuthorInfo => "Example Vendor";

        /// <inheritdoc/>
        public override IList<IHook> Hooks => _hooks;
    }
}
