/*
 * Lets a Func<T> convert implicitly into a factory, and a factory convert implicitly into a T by
 * calling Create.
 */
using System;

namespace FendeVel.Utilities.Document
{
    class Factory<T> : MathCore.Factory<T>
    {
        public Factory(Func<T> Creator) : base(Creator) { }

        public static implicit operator T(Factory<T> factory) => factory.Create();
        public static implicit operator Factory<T>(Func<T> creator) => new Factory<T>(creator);
    }
}
