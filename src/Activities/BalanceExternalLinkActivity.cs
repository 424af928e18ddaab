/*
 * Builds a link into an external web application for the current session and passes it to the
 * client as the Url parameter of an external-link activity. The constructor fixes the unit code
 * and page path. InternalExecute reads the base address and handler from configuration and adds
 * the session's company, user name and session identifier to build _linkUrl, then runs the base
 * execution. CreateClientParameters copies _linkUrl into the client parameters, so it only holds a
 * link after InternalExecute has assigned it.
 */
using Common.Extensions;
using FlowControl.Core;
using Parus.Common.Context.Providers;
using ParusClient.Activities;
using Parus.Common.Options;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace BalanceExtension.Activities
{
    public class BalanceExternalLinkActivity : OpenExternalLinkActivity
    {
        private readonly IParusSessionContextProvider _sessionProvider;

        /// <summary>
        ///  Объект, предоставляющий параметры конфигурации системы. 
        /// </summary>
        private readonly IOptionsProvider _optionsProvider;

        /// <summary>
        ///  Код удаленной бд.
        /// </summary>
        private readonly string _unitCode;

        /// <summary>
        ///  Путь к НТМЛ-странице
        /// </summary>
        private readonly string _embedUrl;

        /// <summary>
        ///  Сформированная ссылка для отображения.
        /// </summary>
        private string _linkUrl;

        /// <summary>
        ///  Инициализирует объект.
        /// </summary>
        public BalanceExternalLinkActivity(string caption, string unitCode, string embedUrl, IParusSessionContextProvider sessionProvider, IOptionsProvider optionsProvider)
            : base(caption, "stub")
        {
            // Both strings go into every link built later, so an empty value is rejected here
            // along with null, and both cases throw ArgumentNullException.
            if (string.IsNullOrEmpty(unitCode))
            {
                throw new ArgumentNullException(nameof(unitCode));
            }

            if (string.IsNullOrEmpty(embedUrl))
            {
                throw new ArgumentNullException(nameof(embedUrl));
            }
            _unitCode = unitCode;
            _embedUrl = embedUrl;
            _sessionProvider = sessionProvider ?? throw new ArgumentNullException(nameof(sessionProvider));
            _optionsProvider = optionsProvider ?? throw new ArgumentNullException(nameof(optionsProvider));
        }

        /// <inheritdoc/>
        protected override async Task InternalExecute(IContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            // A missing session context stops execution before any link is built, because the
            // company, user name and session identifier all come from it.
            var sessionContext = _sessionProvider.ParusSessionContext ?? throw new InvalidOperationException("SessionContext is not defined.");

            // базовый адрес конечной веб-страницы
            var baseUrl = await _optionsProvider.GetOptionValue<string>("BalanceOnlineIntegrateURL");
            if (!baseUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !baseUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                baseUrl = "http://" + baseUrl;
            }

            // адрес обработчика данных вызывающей системы для плагина
            var handlerUrl = WebUtility.UrlEncode(await _optionsProvider.GetOptionValue<string>("BalanceOnlineIntegrateHandler") + ";" + sessionContext.CompanyName);

            var slash = baseUrl.EndsWith('/') ? "" : "/";
            _linkUrl = $"{baseUrl}{slash}parusjs/{_embedUrl}?loggedUserHandler={handlerUrl}&unitCode={_unitCode}"
                + $"&embeddedMode=1"
                + $"&sessionIdent=1"
                + $"&login={WebUtility.UrlEncode(sessionContext.UserName)}"
                + $"&password={WebUtility.UrlEncode(sessionContext.SessionIdent)}";

            // _linkUrl is assigned before the base execution runs, so client parameters built
            // during that run carry the new link.
            await base.InternalExecute(context);
        }

        /// <inheritdoc/>
        protected override async ValueTask<Dictionary<string, object>> CreateClientParameters(IContext context)
        {
            var baseParameters = await base.CreateClientParameters(context);
            // The base's Url entry is replaced by the link from the latest InternalExecute; if
            // that method has not run yet, the value is null.
            baseParameters.AddOrReplace("Url", _linkUrl);
            return baseParameters;
        }
    }
}
