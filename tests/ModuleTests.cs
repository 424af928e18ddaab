/*
 * Tests the module through the same helpers the example host uses. They check menu processing for
 * each menu name, the caption and URL that each menu item's sequence sends to the client, the
 * failure when no user name is configured, and that exactly one registered script is embedded in
 * the module's assembly. Every test builds a fresh Module.
 */
using BalanceExtension.Example;
using ExtensionModules.Interfaces.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace BalanceExtension.Tests
{
    /// <summary>
    ///  Задания модуля через его перехватчики, как их вызывает хост (example/).
    /// </summary>
    public class ModuleTests
    {
        private const string Reports = "{EA4C0940-7381-4D02-BAC5-AA567EAAD93A}";
        private const string About = "{1A5BD3EF-36FA-4586-8038-ED2792F0D194}";
        private const string Restricted = "{BA073333-DFBC-4BA3-8EA7-172F3F6B4FEE}";
        /// <summary>
        /// This is the expected child list of the target node, in order: a separator, written as
        /// "---", then three item names.
        /// </summary>
        private const string All = "---,BalanceReportsMenuItem,BalanceConsolidatedReportsMenuItem,BalanceCompareReportMenuItem";

        /// <summary>
        /// Only the base URL varies between cases; the handler "h", the company "Org" and the
        /// session ident "42" all reappear in the expected URL.
        /// </summary>
        private static Dictionary<string, string> Settings(string baseUrl) => new()
        {
            { "BalanceOnlineIntegrateURL", baseUrl },
            { "BalanceOnlineIntegrateHandler", "h" },
            { "UserName", "ivanov" },
            { "CompanyName", "Org" },
            { "SessionIdent", "42" },
        };

        [Theory]
        [InlineData("Balance", Reports, All)]
        [InlineData("Monitoring", Reports, All)]
        [InlineData("BudgAcntBalance", Restricted, "---,BalanceReportsMenuItem")]
        public void MenuGetsReportItemsAndAbout(string menuName, string target, string items)
        {
            var menu = Program.ProcessMenu(new Module(), menuName, new[] { Reports, About, Restricted, "Other" });
            // Maps each top node's Name to the comma-joined names of its children; the four top
            // names are distinct, otherwise ToDictionary would throw.
            var added = menu.Root.Children.ToDictionary(x => x.Value.Name, x => string.Join(",", x.Children.Select(c => c.Value.IsSeparator ? "---" : c.Value.Name)));
            Assert.Equal(items, added[target]);
            Assert.Equal("BalanceAboutBoxMenuItem", added[About]);
            // Exactly two top nodes gain children, the target and About; the other two, "Other"
            // included, map to the empty string.
            Assert.Equal(2, added.Values.Count(x => x != ""));
        }

        [Theory]
        [InlineData("BalanceReportsMenuItem", "Первичные отчеты", "localhost:8080", "http://localhost:8080/parusjs/embedded.html", "BalanceReports")]
        [InlineData("BalanceConsolidatedReportsMenuItem", "Сводные отчеты", "https://r", "https://r/parusjs/embedded.html", "BalanceConsolidatedReports")]
        [InlineData("BalanceCompareReportMenuItem", "Протоколы сравнения отчетов", "https://r/", "https://r/parusjs/embedded.html", "BalanceCompareReports")]
        [InlineData("BalanceAboutBoxMenuItem", "Сведение отчетности Онлайн - О программе", "r", "http://r/parusjs/aboutbox.html", "stub")]
        public async Task ItemSendsCaptionAndLink(string item, string caption, string baseUrl, string pageUrl, string unitCode)
        {
            var sent = await Program.Open(new Module(), item, Settings(baseUrl));
            Assert.Equal(caption, sent["Caption"]);
            // Expected query: loggedUserHandler is the handler and CompanyName joined by ';'
            // (encoded %3B), login is UserName, password carries the SessionIdent value 42, and
            // sessionIdent is the literal 1.
            Assert.Equal($"{pageUrl}?loggedUserHandler=h%3BOrg&unitCode={unitCode}"
                + "&embeddedMode=1&sessionIdent=1&login=ivanov&password=42", sent["Url"]);
        }

        [Fact]
        public async Task NoSessionFails()
        {
            var settings = Settings("r");
            // Without UserName, Open registers a provider whose session is null.
            settings.Remove("UserName");
            // The test expects the module's sequence to throw this exact exception while it
            // executes.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => Program.Open(new Module(), "BalanceReportsMenuItem", settings));
            Assert.Equal("SessionContext is not defined.", error.Message);
        }

        [Fact]
        public void RegisteredScriptShips()
        {
            var module = new Module();
            // Assert.Single fails if the script hooks yield no path or more than one.
            var path = Assert.Single(module.Hooks.OfType<SystemScriptResourcesHook>().SelectMany(x => x.Scripts()));
            // ReadScript throws when the path is not a manifest resource of the module's assembly,
            // so this also proves the script is embedded.
            Assert.Contains("addEventListener('message'", Program.ReadScript(module, path));
        }
    }
}
