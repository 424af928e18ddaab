// Заглушка API хоста: модель главного меню.
using ClientModelsPrivate.Main.Menus;
using ModelsShared.Common.Menus;
using System.Collections.Generic;

namespace ClientModels.Main.Menus
{
    public interface IMainMenu
    {
        MainMenuItemNode Root { get; }
    }

    public class MainMenu : IMainMenu
    {
        /// <inheritdoc/>
        public MainMenuItemNode Root { get; } = new MainMenuItemNode { Value = new MainMenuItem() };
    }
}

namespace ClientModelsPrivate.Main.Menus
{
    public class MainMenuItemNode
    {
        public MainMenuItem Value { get; set; }

        public IList<MainMenuItemNode> Children { get; } = new List<MainMenuItemNode>();
    }
}

namespace ModelsShared.Common.Menus
{
    public class MainMenuItem
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public bool IsSeparator { get; set; }
    }
}
