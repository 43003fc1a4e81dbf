namespace FendeVel
{
    /// <summary>
    /// Положение элемента отчёта (график, таблица, диаграмма) в окне. Значение по умолчанию - вся область:
    /// новый график получает его и виден; таблица и диаграмма изначально скрыты (<see cref="hidden"/>)
    /// </summary>
    public enum Position
    {
        /// <summary>Вся область</summary>
        full,
        /// <summary>Левая половина</summary>
        left,
        /// <summary>Правая половина</summary>
        right,
        /// <summary>Верхняя половина</summary>
        top,
        /// <summary>Нижняя половина</summary>
        bottom,
        /// <summary>Скрыт</summary>
        hidden
    }
}
