namespace FendeVel.ContainerCore
{
    /// <summary>Вычислитель производного параметра из подключаемой библиотеки</summary>
    public interface IDllBasedParameterCalculator
    {
        /// <summary>Подготовка: параметр, который надо заполнить, и контейнер с исходными данными</summary>
        bool Initialize(Parameter Parameter, ParametersContainer DPC);

        /// <summary>Расчёт; результат пишется через Parameter.LoadData</summary>
        void Calculate();
    }
}
