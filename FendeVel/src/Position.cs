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
        /// <summary>Скрыт</summary>
        hidden
    }
}
