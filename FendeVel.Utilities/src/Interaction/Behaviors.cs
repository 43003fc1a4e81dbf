using System.Collections.Generic;
using Microsoft.Xaml.Behaviors;

namespace FendeVel.Utilities.Interaction
{
    /// <summary>Набор поведений, задаваемый из стиля (InteractionEx.Behaviors)</summary>
    public class Behaviors : List<Behavior> { }

    /// <summary>Набор триггеров, задаваемый из стиля (InteractionEx.Triggers)</summary>
    public class Triggers : List<TriggerBase> { }
}
