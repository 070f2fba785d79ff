using System;


using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Talnonex.Utils
{
    /// <summary>
    /// Unit class
    /// </summary>
    public sealed class Unit
    {
        private string m_UnitName;

        private string m_Abbreviation;

        /// <summary>
        /// Relates this unit to the default unit. The class only stores it; callers decide how it
        /// is applied.
        /// </summary>
        private double m_ConversionFactor;

        /// <summary>
        /// Position in the units combo box. It has no setter, so it stays fixed while Abbreviation
        /// and ConversionFactor can change.
        /// </summary>
        private int m_Index;

        #region constructior
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="unitName">Full unit name.</param>
        /// <param name="abbreviation">Unit abbreviation</param>
        /// <param name="conversionFactor">Conversion factor to default unit.</param>
        /// <param name="index">Unit index (in the units combo box).</param>
        public Unit(string unitName, string abbreviation, double conversionFactor, int index)
        {
            m_UnitName = unitName;
            m_Abbreviation = abbreviation;
            m_ConversionFactor = conversionFactor;
            m_Index = index;
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// Gets the full unit name.
        /// </summary>
        public string UnitName
        {
            get { return m_UnitName; }
        }

        /// <summary>
        /// Gets or sets Abbreviation of unit.
        /// </summary>
        public string Abbreviation
        {
            get { return m_Abbreviation; }
            set { m_Abbreviation = value; }
        }

        /// <summary>
        /// Gets or sets ConversionFactor of unit.
        /// </summary>
        public double ConversionFactor
        {
            get { return m_ConversionFactor; }
            set { m_ConversionFactor = value; }
        }

        /// <summary>
        /// Index of unit in list.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
        }
        #endregion properties
    }
}
