/*
 * Value types for simulation properties, from String at zero through Integer at five.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public enum SimulationPropertyType
    {
        String,
        Float,
        Double,
        Decimal,
        DateTime,
        Integer
    }
}
