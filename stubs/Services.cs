// Заглушка API хоста: службы параметров системы и сеанса пользователя.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parus.Common.Options
{
    public interface IOptionsProvider
    {
        Task<T> GetOptionValue<T>(string name);
    }

    public class OptionsProvider : IOptionsProvider
    {
        private readonly IDictionary<string, string> _values;

        public OptionsProvider(IDictionary<string, string> values)
        {
            _values = values;
        }

        /// <inheritdoc/>
        public Task<T> GetOptionValue<T>(string name)
        {
            return Task.FromResult(_values.TryGetValue(name, out var value) ? (T)(object)value : default);
        }
    }
}

namespace Parus.Common.Context.Providers
{
    public class ParusSessionContext
    {
        public string CompanyName { get; set; }

        public string UserName { get; set; }

        public string SessionIdent { get; set; }
    }

    public interface IParusSessionContextProvider
    {
        ParusSessionContext ParusSessionContext { get; }
    }

    public class SessionContextProvider : IParusSessionContextProvider
    {
        public SessionContextProvider(ParusSessionContext session)
        {
            ParusSessionContext = session;
        }

        /// <inheritdoc/>
        public ParusSessionContext ParusSessionContext { get; }
    }
}
