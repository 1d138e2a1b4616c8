using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Norms of the structured matrix types.
  /// </summary>
  /// <remarks>
  /// The one norm is the largest column sum of absolute values and the infinity norm is the
  /// largest row sum of absolute values. The absolute value of a complex element is its
  /// modulus. Only the elements inside each matrix's band are visited, since the others are
  /// zero. A NaN element makes the norm NaN.
  /// </remarks>
  public static class MatrixFunctions
  {
    #region Band and tridiagonal matrices

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleBandMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleBandMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatBandMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatBandMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleComplexBandMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleComplexBandMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatComplexBandMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatComplexBandMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, A.LowerBandwidth, A.UpperBandwidth, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleTriDiagMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, 1, 1, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleTriDiagMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, 1, 1, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatTriDiagMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, 1, 1, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatTriDiagMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, 1, 1, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleComplexTriDiagMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, 1, 1, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleComplexTriDiagMatrix A)
    {
      return NormFromDiagonals(A.Rows, A.Cols, 1, 1, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatComplexTriDiagMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, 1, 1, true,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatComplexTriDiagMatrix A)
    {
      return (float)NormFromDiagonals(A.Rows, A.Cols, 1, 1, false,
        delegate(int k) { return Abs(A.Diagonal(k)); });
    }

    #endregion

    #region Symmetric, Hermitian and their band matrices

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleSymmetricMatrix A)
    {
      return NormFromElements(A.Order, A.Order - 1, true,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleSymmetricMatrix A)
    {
      return NormFromElements(A.Order, A.Order - 1, false,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatSymmetricMatrix A)
    {
      return (float)NormFromElements(A.Order, A.Order - 1, true,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatSymmetricMatrix A)
    {
      return (float)NormFromElements(A.Order, A.Order - 1, false,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleHermitianMatrix A)
    {
      return NormFromElements(A.Order, A.Order - 1, true,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleHermitianMatrix A)
    {
      return NormFromElements(A.Order, A.Order - 1, false,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatHermitianMatrix A)
    {
      return (float)NormFromElements(A.Order, A.Order - 1, true,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatHermitianMatrix A)
    {
      return (float)NormFromElements(A.Order, A.Order - 1, false,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleSymBandMatrix A)
    {
      return NormFromElements(A.Order, A.HalfBandwidth, true,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleSymBandMatrix A)
    {
      return NormFromElements(A.Order, A.HalfBandwidth, false,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatSymBandMatrix A)
    {
      return (float)NormFromElements(A.Order, A.HalfBandwidth, true,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatSymBandMatrix A)
    {
      return (float)NormFromElements(A.Order, A.HalfBandwidth, false,
        delegate(int i, int j) { return Math.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static double OneNorm(DoubleHermitianBandMatrix A)
    {
      return NormFromElements(A.Order, A.HalfBandwidth, true,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static double InfinityNorm(DoubleHermitianBandMatrix A)
    {
      return NormFromElements(A.Order, A.HalfBandwidth, false,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }

    /// <summary>Returns the one norm (largest absolute column sum) of a matrix.</summary>
    public static float OneNorm(FloatHermitianBandMatrix A)
    {
      return (float)NormFromElements(A.Order, A.HalfBandwidth, true,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }
    /// <summary>Returns the infinity norm (largest absolute row sum) of a matrix.</summary>
    public static float InfinityNorm(FloatHermitianBandMatrix A)
    {
      return (float)NormFromElements(A.Order, A.HalfBandwidth, false,
        delegate(int i, int j) { return NMathFunctions.Abs(A[i, j]); });
    }

    #endregion

    #region Implementation

    private delegate double[] AbsDiagonal(int k);
    private delegate double AbsElement(int i, int j);

    /// <summary>
    /// Sums the absolute values of diagonals -lb to ub into column sums (one norm) or row sums
    /// (infinity norm) and returns the largest sum. Element i of diagonal k is (i,i+k) for k
    /// &gt;= 0 and (i-k,i) for k &lt; 0.
    /// </summary>
    private static double NormFromDiagonals(int rows, int cols, int lb, int ub, bool columns,
      AbsDiagonal diagonal)
    {
      double[] sums = new double[columns ? cols : rows];
      // Diagonals beyond the matrix have no elements.
      int first = -Math.Min(lb, rows - 1);
      int last = Math.Min(ub, cols - 1);
      for (int k = first; k <= last; k++)
      {
        double[] d = diagonal(k);
        int offset = columns ? Math.Max(k, 0) : Math.Max(-k, 0);
        for (int i = 0; i < d.Length; i++)
          sums[i + offset] += d[i];
      }
      return Largest(sums);
    }

    /// <summary>
    /// Sums the absolute values of the elements within halfBandwidth of the diagonal of a square
    /// matrix of the given order into column sums (one norm) or row sums (infinity norm) and
    /// returns the largest sum.
    /// </summary>
    private static double NormFromElements(int order, int halfBandwidth, bool columns,
      AbsElement element)
    {
      double[] sums = new double[order];
      for (int j = 0; j < order; j++)
      {
        int last = Math.Min(order - 1, j + halfBandwidth);
        for (int i = Math.Max(0, j - halfBandwidth); i <= last; i++)
          sums[columns ? j : i] += element(i, j);
      }
      return Largest(sums);
    }

    private static double Largest(double[] sums)
    {
      double norm = 0.0;
      for (int i = 0; i < sums.Length; i++)
      {
        if (double.IsNaN(sums[i]))
          return double.NaN;
        if (sums[i] > norm)
          norm = sums[i];
      }
      return norm;
    }

    private static double[] Abs(DoubleVector v)
    {
      double[] a = new double[v.Length];
      for (int i = 0; i < a.Length; i++)
        a[i] = Math.Abs(v[i]);
      return a;
    }

    private static double[] Abs(FloatVector v)
    {
      double[] a = new double[v.Length];
      for (int i = 0; i < a.Length; i++)
        a[i] = Math.Abs(v[i]);
      return a;
    }

    private static double[] Abs(DoubleComplexVector v)
    {
      double[] a = new double[v.Length];
      for (int i = 0; i < a.Length; i++)
        a[i] = NMathFunctions.Abs(v[i]);
      return a;
    }

    private static double[] Abs(FloatComplexVector v)
    {
      double[] a = new double[v.Length];
      for (int i = 0; i < a.Length; i++)
        a[i] = NMathFunctions.Abs(v[i]);
      return a;
    }

    private static LicenseChecker license = new LicenseChecker();

    #endregion
  }
}
