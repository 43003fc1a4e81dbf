namespace FendeVel
{
    /// <summary>Состояние надписей графика</summary>
    public enum CaptionsState
    {
        /// <summary>Надписи скрыты</summary>
        CaptionsOff,
        /// <summary>Надписи показаны</summary>
        CaptionsOn
    }
}
