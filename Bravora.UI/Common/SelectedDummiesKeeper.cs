using System.Collections.Generic;
using Bravora.Core.Actors.Messages.Session;

namespace Bravora.UI.Common
{
    /// <summary>
    /// Класс для хранения состояния выбранных тренажеров
    /// </summary>
    public static class SelectedDummiesKeeper
    {
        /// <summary>
        /// Студенты и тренажеры выбранные преподавателем
        /// </summary>
        public static Dictionary<string, Student> StudentsDummiesIds = new Dictionary<string, Student>();
    }
}
