public class MathUtils
{
    /// <summary>
    /// These are π/6 and π/3 in radians.
    /// </summary>
    public static readonly float MATH_ANGLE_DELTA = 0.5235988F;
    public static readonly float MATH_ANGLE_HALF = 1.0471976F;

    /// <summary>
    /// Усредняет целочисленное значение.
    /// То есть делит на 2.
    /// В качестве ответа возвращает округленное в меньшую сторону
    /// целочисленное значение.
	/// Пример: для 11 -> 5; для -11 -> -6.
    /// </summary>
    public static int FloorDivideBy2(int p_value)
    {
        if (p_value < 0)
        {
            // Примечание: деление числа с минусом, на 2 дает немного
            //             не тот результат, который нам нужен.
            //             Например -11 / 2 = -5.
            //
            //             А нам нужно -6, так как округлять мы будем в меньшую сторону.
            //
            // Примечание_2: Для приведения к нужному виду, нужно из этого числа вычесть 1
            //               и только затем разделить на 2.
            return (p_value - 1) / 2;
        }
        else
        {
            // Этот случай работает нормально.
            return p_value >> 1;
        }
    }

    /// <summary>
    /// Усредняет целочисленное значение.
    /// То есть делит на 2.
	/// В качестве ответа выдает округление до большего целого
	/// целочисленное значение.
    /// Пример: для 11 -> 6; для -11 -> -5.
    /// </summary>
    public static int ClampDivideBy2(int p_value)
    {
        if (p_value < 0)
        {
            // Примечание: деление числа с минусом на 2 округляет к нулю,
            //             то есть в большую сторону.
            //             Например -11 / 2 = -5, что нам и нужно.

            return p_value / 2;
        }
        else
        {
            // Этот случай работает нормально.
			return (p_value + 1) >> 1;
        }
    }

    /// <summary>
    /// The column shift of row r in offset coordinates: a point's cube x is its column less this.
    /// Example: for 3 -> 1; for -3 -> -2.
    /// </summary>
    public static int CalculateXFromQR(int r)
    {
        return FloorDivideBy2(r);
    }

    /// <summary>
    /// A point's cube z is its row.
    /// </summary>
    public static int CalculateZFromR(int r)
    {
        return r;
    }
}
