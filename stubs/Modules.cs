// Заглушка API хоста: модуль расширения и его перехватчики.
using ClientModels.Main.Menus;
using FlowControl.Builder.Elements;
using System;
using System.Collections.Generic;

namespace ExtensionModules.Interfaces
{
    public interface IHook
    {
    }

    public abstract class ExtensionModuleBase
    {
        public abstract string ModuleName { get; }

        public abstract string AuthorInfo { get; }

        public abstract IList<IHook> Hooks { get; }
    }
}

namespace ExtensionModules.Interfaces.Extensions
{
    public record SystemScriptResourcesHook(Func<string[]> Scripts) : IHook
    {
        public static SystemScriptResourcesHook Make(Func<string[]> scripts) => new(scripts);
    }

    public record MainMenuProcessorHook(string MainMenuName, Func<IMainMenu, IMainMenu> Processor) : IHook
    {
        public static MainMenuProcessorHook Make(string mainMenuName, Func<IMainMenu, IMainMenu> processor) => new(mainMenuName, processor);
    }

    public record MainMenuItemBuilderHook(IDictionary<string, Func<Sequence>> Builders) : IHook
    {
        public static MainMenuItemBuilderHook Make(IDictionary<string, Func<Sequence>> builders) => new(builders);
    }
}
