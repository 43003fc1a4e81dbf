namespace FendeVel.Indication.Models
{
    /// <summary>Событие полёта, отмечаемое на карте</summary>
    public class EventPoint { }
}
