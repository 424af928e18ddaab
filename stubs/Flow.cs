// Заглушка API хоста: последовательности действий, контекст клиента и действие открытия ссылки.
using FlowControl.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FlowControl.Core
{
    public interface IContext
    {
        void SendToClient(Dictionary<string, object> parameters);
    }

    public class ClientContext : IContext
    {
        public Dictionary<string, object> Parameters { get; private set; }

        /// <inheritdoc/>
        public void SendToClient(Dictionary<string, object> parameters) => Parameters = parameters;
    }

    public interface IActivity
    {
        Task Execute(IContext context);
    }
}

namespace FlowControl.Builder.Elements
{
    public class Sequence
    {
        private readonly List<(Type Type, object Parameters)> _activities = new();

        public Sequence Add<TActivity>(object parameters) where TActivity : IActivity
        {
            _activities.Add((typeof(TActivity), parameters));
            return this;
        }

        /// <summary>
        ///  Создает действия (параметры по именам, остальное из служб хоста) и выполняет их.
        /// </summary>
        public async Task Execute(IServiceProvider services, IContext context)
        {
            foreach (var (type, parameters) in _activities)
            {
                var constructor = type.GetConstructors().Single();
                var arguments = constructor.GetParameters()
                    .Select(x => parameters.GetType().GetProperty(x.Name) is { } property
                        ? property.GetValue(parameters)
                        : services.GetRequiredService(x.ParameterType))
                    .ToArray();
                await ((IActivity)constructor.Invoke(arguments)).Execute(context);
            }
        }
    }
}

namespace ParusClient.Activities
{
    public class OpenExternalLinkActivity : IActivity
    {
        private readonly string _caption;

        private readonly string _url;

        public OpenExternalLinkActivity(string caption, string url)
        {
            _caption = caption;
            _url = url;
        }

        /// <inheritdoc/>
        public Task Execute(IContext context) => InternalExecute(context);

        protected virtual async Task InternalExecute(IContext context)
        {
            context.SendToClient(await CreateClientParameters(context));
        }

        protected virtual ValueTask<Dictionary<string, object>> CreateClientParameters(IContext context)
        {
            return ValueTask.FromResult(new Dictionary<string, object> { { "Caption", _caption }, { "Url", _url } });
        }
    }
}
