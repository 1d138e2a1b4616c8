using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

#pragma warning disable 1591

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Encapsulates a singular value decomposition. Information about the
  /// singular value decomposition can be obtained using accessors on this class.
  /// </summary>
  /// <remarks>
  /// <para>Internally <c>DoubleSVDecomp</c> maintains <c>U</c> and 
  /// <c>Vt</c>, the left and right singular vectors (represented as column 
  /// matrices), respectively. This class does not have an Assemble method
  /// that returns the matrix <c>S</c> of singular values represented as a
  /// diagonal matrix.  Instead, use the 
  /// <see cref="SingularValues">SingularValues</see> property to obtain 
  /// <c>S</c> as a vector.  The singular vectors can be accessed using the 
  /// <see cref="LeftVector">LeftVector</see> and 
  /// <see cref="RightVector">RightVector</see> accessors.</para>
  /// <para>In mathematical terms, the singular value decomposition of an
  /// m&#215;n real matrix <c>A</c> is a factorization such that</para>
  /// <img src="DoubleSVDecomp1.gif"/>
  /// <para>where <c>U</c> is m&#215;m, <c>S</c>m&#215;n, and
  /// <c>V</c> is n&#215;n.</para>
  /// <para><c>U</c> is orthogonal, that is,</para>
  /// <img src="DoubleSVDecomp2.gif"/>
  /// <para>and the columns of <c>U</c> are the left singular values of
  /// <c>A</c>. Similarly,</para>
  /// <img src="DoubleSVDecomp3.gif"/>
  /// <para>so the columns of <c>V</c> are the right singular vectors of
  /// <c>A</c>.  <c>S</c> has the entries s<sub>ij</sub> = 0, i &#8800; j.
  /// The diagonal elements of <c>S</c> are the singular values which are
  /// nonnegative and are often ordered in decreasing order</para>
  /// <img src="DoubleSVDecomp4.gif"/>
  /// <para>In addition,</para>
  /// <img src="DoubleSVDecomp5.gif"/>
  /// <para>where <c>B</c> is bidiagonal (m &#8800; n), or tridiagonal and
  /// symmetric (m = n).</para>
  /// <para>Note that the singular vectors are not uniquely defined. </para>
  /// </remarks>
  [Serializable]
  public class DoubleSVDecomp: ICloneable, ISerializable
  {
    private const string LeftVectorsName = "LeftVectors";
    private const string RightVectorsName = "RightVectors";
    private const string SingularValuesName = "SingularValues";
    private const string ColsName = "Cols";
    private const string RowsName = "Rows";
    private const string InfoName = "Info";

    #region Static License Check

    static LicenseChecker license = new LicenseChecker();

    #endregion


    #region Protected Instance Fields

    private int rows_;
    private int cols_;
    private DoubleMatrix leftVectors_;
    /// <summary>
    /// Holds V rather than V transpose, because Factor transposes the routine output before storing
    /// it.
    /// </summary>
    private DoubleMatrix rightVectors_;
    private DoubleVector singularValues_;
    private int info_;

    #endregion


    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DoubleSVDecomp()
    {
    }

    internal DoubleSVDecomp(
      DoubleMatrix A, bool computeLeftVectors, bool computeRightVectors, bool computeFull )
    {
      Factor(A, computeLeftVectors, computeRightVectors, computeFull);
    }

    /// <summary>
    /// Constructs the singular value decomposition of the <paramref name="A"/>.
    /// </summary>
    /// <param name="A">Matrix of interest.</param>
    /// <remarks>
    /// <para>Note that since the constructor does not take arguments
    /// indicating whether or not you wish to keep the left or right
    /// singular vectors, it defaults to keeping both.  If you do not
    /// need to keep them, use a <see cref="DoubleSVDecompServer">DoubleSVDecompServer</see>
    /// instead.</para>
    /// </remarks>
    public DoubleSVDecomp( DoubleMatrix A )
    {
      Factor(A);
    }

    #endregion


    #region ISerializable members and constructor
    /// <summary>
    /// Constructor for deserializing a singular value decomposition.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public DoubleSVDecomp( SerializationInfo si, StreamingContext ctx )
    {
      // Values are read by name and must match the names written in GetObjectData.
      rows_ = si.GetInt32(RowsName);
      cols_ = si.GetInt32(ColsName);
      leftVectors_ =
        (DoubleMatrix)si.GetValue(LeftVectorsName, typeof(DoubleMatrix));
      rightVectors_ =
        (DoubleMatrix)si.GetValue(RightVectorsName, typeof(DoubleMatrix));
      singularValues_ =
        (DoubleVector)si.GetValue(SingularValuesName, typeof(DoubleVector));
      info_ = si.GetInt32(InfoName);
    }


    /// <summary>
    /// Serializes the singular value decomposition.
    /// </summary>
    /// <param name="si">Serialization info.</param>
    /// <param name="ctx">Streaming context.</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue(RowsName, rows_);
      si.AddValue(ColsName, cols_);
      si.AddValue(LeftVectorsName, leftVectors_, typeof(DoubleMatrix));
      si.AddValue(RightVectorsName, rightVectors_, typeof(DoubleMatrix));
      si.AddValue(SingularValuesName, singularValues_, typeof(DoubleVector));
      si.AddValue(InfoName, info_);
    }

    #endregion

    #region Factorizing methods

    /// <summary>
    /// Factors the <paramref name="A"/>.
    /// </summary>
    /// <param name="A">Matrix to factor.</param>
    /// <remarks>
    ///   <para>Singular value decomposition, <c>A = U S Tr(V)</c>,
    ///   where A is <c>A</c>, a m&#215;n matrix,
    ///   U holds the left unitary transformation, 
    ///   the singular values are the diagonal matrix, S, and
    ///   V holds the right unitary transformation so
    ///   <c>Tr(V)</c> is the Transpose of V.
    ///   Since only min(m,n) singular values exist, the need
    ///   to find all <c>U</c> and <c>V</c> is rare.  Finding the V
    ///   columns corresponding to non-zero singular values is
    ///   sufficient to form an orthogonal basis for the row space.
    ///   Similarly, the columns of U corresponding to non-zero
    ///   singular values form an orthogonal basis for the column
    ///   space of A.
    ///   </para>
    /// </remarks>
    public void Factor( DoubleMatrix A )
    {
      Factor(A, true, true, false);
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// Number of rows in the matrix for which this object represents the 
    /// singular value decomposition.
    /// </summary>
    public int Rows { get { return rows_; } }
    /// <summary>
    /// Number of columns in the matrix for which this object represents the 
    /// singular value decomposition.
    /// </summary>
    public int Cols { get { return cols_; } }
    /// <summary>
    /// Number of left singular vectors, that is, columns in the left vectors
    /// matrix.
    /// </summary>
    public int NumberLeftVectors { get { return leftVectors_.Cols; } }
    /// <summary>
    /// Number of right singular vectors, that is, columns in the right vectors
    /// matrix.
    /// </summary>
    public int NumberRightVectors { get { return rightVectors_.Cols; } }
    /// <summary>
    /// The matrix of left singular vectors.
    /// </summary>
    public DoubleMatrix LeftVectors { get { return leftVectors_; } }
    /// <summary>
    /// The matrix of right singular vectors.
    /// </summary>
    public DoubleMatrix RightVectors { get { return rightVectors_; } }

    /// <summary>
    /// The singular values.
    /// </summary>
    public DoubleVector SingularValues { get { return singularValues_; } }

    /// <summary>
    /// The rank of the matrix determined by the number of singular
    /// values greater than 0.
    /// </summary>
    public int Rank
    {
      get
      {
        int rank = 0;
        // Counts leading singular values above zero and stops at the first zero, so it relies on
        // the values being in decreasing order. After Truncate, the zeroed tail ends the count.
        // Example: 5, 2, 0, 0 gives rank 2.
        while ((rank < singularValues_.Length)
          && (singularValues_[rank] > 0))
          rank++;
        return rank;
      }
    }

    /// <summary>
    /// True if the singular value decomposition failed.
    /// </summary>
    public bool Fail
    {
      get
      {
        // Zero means success. Factor already throws on negative codes, so only a positive code
        // from the routine, meaning it did not converge, reaches this point.
        return (info_ != 0);
      }
    }

    #endregion

    #region Accessors
    /// <summary>
    /// Get the i'th left singular vector.
    /// </summary>
    /// <param name="i">Index of left singular vector.</param>
    /// <returns>
    /// The ith left singular vector.
    /// </returns>
    public DoubleVector LeftVector( int i )
    {
      // i must be below NumberLeftVectors. That is zero when left vectors were not requested.
      return leftVectors_.Col(i);
    }

    /// <summary>
    /// Get the i'th right singular vector.
    /// </summary>
    /// <param name="i">Index of right singular vector.</param>
    /// <returns>
    /// The ith right singular vector.
    /// </returns>
    public DoubleVector RightVector( int i )
    {
      return rightVectors_.Col(i);
    }

    /// <summary>
    /// Get the i'th singular value.
    /// </summary>
    /// <param name="i">Index of singular value.</param>
    /// <returns>
    /// The ith singular values.
    /// </returns>
    public double SingularValue( int i )
    {
      return singularValues_[i];
    }

    #endregion

    #region Explicit truncation

    /// <summary>
    /// Truncates singular vectors.
    /// </summary>
    /// <param name="tolerance">Tolerance.</param>
    /// <remarks>
    /// <para>Use this method to explicitly reorder and truncate the
    /// singular vectors.</para>
    /// <para>Truncates at smallest singular value less than 
    /// <c>tolerance</c>.</para>
    /// <para>This method is not intended to be called by a user since 
    /// the functionality is incorporated in the constructor via the 
    /// <c>DoubleSVDLeastSq</c> interface.  Rather this is available as a building
    /// block for <c>DoubleSVDLeastSq</c>.</para>
    /// </remarks>
    public void Truncate( double tolerance )
    {
      // This overload always resizes, so it assumes the vectors are economy-sized.
      Truncate(tolerance, false);
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a deep copy of this singular value decomposition.
    /// </summary>
    /// <remarks>
    /// <p>Satisfies the <c>ICloneable</c> contract.</p>
    /// </remarks>
    public object Clone()
    {
      DoubleSVDecomp copy = new DoubleSVDecomp();
      copy.rows_ = rows_;
      copy.cols_ = cols_;
      copy.leftVectors_ = (DoubleMatrix)leftVectors_.Clone();
      copy.rightVectors_ = (DoubleMatrix)rightVectors_.Clone();
      copy.singularValues_ = (DoubleVector)singularValues_.Clone();
      copy.info_ = info_;
      return copy;
    }

    #endregion

    #region NMath internal

    internal void Factor( DoubleMatrix A, bool computeLeftVectors,
      bool computeRightVectors, bool computeFull )
    {
      rows_ = A.Rows;
      cols_ = A.Cols;
      // n = min(Rows, Cols) is the number of singular values and the width of the economy factors.
      // A 6x4 matrix gives 4 values, U 6x4 and V transpose 4x4.
      int n = A.Rows < A.Cols ? A.Rows : A.Cols;

      DoubleMatrix leftVectors, rightVectors;
      // LAPACK overwrites the array it factors, so a copy is passed to leave A unchanged.
      DoubleMatrix temp = (DoubleMatrix)A.Clone();

      singularValues_ = new DoubleVector(n);

      // Job letters: 'S' keeps the first n singular vectors, 'A' keeps all of them, and 'N' keeps
      // none. The divide-and-conquer routine (dgesdd) takes one job for both sides. Cases that
      // need only one side use dgesvd, which has separate jobu and jobvt, except where shown
      // otherwise below.
      if (computeLeftVectors && computeRightVectors
        && (!computeFull))
      {
        sbyte jobz = (sbyte)'S';
        leftVectors = new DoubleMatrix(A.Rows, n);
        rightVectors = new DoubleMatrix(n, A.Cols);
        info_ = MatrixDotNetBlas.SVDFromGeneralDC(jobz, temp.Rows, temp.Cols,
          temp.DataBlock, temp.Rows, singularValues_.DataBlock,
          leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
          rightVectors.Rows);
      } 
      else if (computeLeftVectors && (!computeRightVectors) 
        && (!computeFull))
      {
        // With fewer rows than columns, this left-only case runs divide-and-conquer for both sides
        // and then throws the right vectors away.
        if (rows_ < cols_)
        {
          sbyte jobz = (sbyte)'S';
          leftVectors = new DoubleMatrix(A.Rows, n);
          rightVectors = new DoubleMatrix(n, A.Cols);
          info_ = MatrixDotNetBlas.SVDFromGeneralDC(jobz, temp.Rows, temp.Cols,
            temp.DataBlock, temp.Rows, singularValues_.DataBlock,
            leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
            rightVectors.Rows);
          // Drops the right vectors so that only the requested side remains.
          rightVectors.ResizeAndClear(0, 0);
        } 
        else
        {
          sbyte jobu = (sbyte)'S';
          sbyte jobvt = (sbyte)'N';
          leftVectors = new DoubleMatrix(A.Rows, n);
          // The unrequested side gets a 0x0 matrix, so the call still has a buffer and a leading
          // dimension to pass.
          rightVectors = new DoubleMatrix(0, 0);
          info_ = MatrixDotNetBlas.SVDFromGeneral(jobu, jobvt, temp.Rows, temp.Cols,
            temp.DataBlock, temp.Rows, singularValues_.DataBlock,
            leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
            rightVectors.Rows);
        }
      } 
      else if ((!computeLeftVectors) && computeRightVectors 
        && (!computeFull))
      {
        sbyte jobu = (sbyte)'N';
        sbyte jobvt = (sbyte)'S';
        leftVectors = new DoubleMatrix(0, 0);
        rightVectors = new DoubleMatrix(n, A.Cols);
        info_ = MatrixDotNetBlas.SVDFromGeneral(jobu, jobvt, temp.Rows, temp.Cols,
          temp.DataBlock, temp.Rows, singularValues_.DataBlock,
          leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
          rightVectors.Rows);
      } 
      else if (computeLeftVectors && computeRightVectors
        && (computeFull))
      {
        sbyte jobz = (sbyte)'A';
        // In full mode, U is m x m and V transpose is n x n even though only min(m, n) singular
        // values exist. A 6x4 matrix gives U 6x6 and V 4x4.
        leftVectors = new DoubleMatrix(A.Rows, A.Rows);
        rightVectors = new DoubleMatrix(A.Cols, A.Cols);
        info_ = MatrixDotNetBlas.SVDFromGeneralDC(jobz, temp.Rows, temp.Cols,
          temp.DataBlock, temp.Rows, singularValues_.DataBlock,
          leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
          rightVectors.Rows);
      } 
      else if (computeLeftVectors && (!computeRightVectors) 
        && (computeFull))
      {
        if (rows_ < cols_)
        {
          sbyte jobz = (sbyte)'A';
          leftVectors = new DoubleMatrix(A.Rows, A.Rows);
          rightVectors = new DoubleMatrix(A.Cols, A.Cols);
          info_ = MatrixDotNetBlas.SVDFromGeneralDC(jobz, temp.Rows, temp.Cols,
            temp.DataBlock, temp.Rows, singularValues_.DataBlock,
            leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
            rightVectors.Rows);
          rightVectors.ResizeAndClear(0, 0);
        } 
        else
        {
          sbyte jobu = (sbyte)'A';
          sbyte jobvt = (sbyte)'N';
          leftVectors = new DoubleMatrix(A.Rows, A.Rows);
          rightVectors = new DoubleMatrix(0, 0);
          info_ = MatrixDotNetBlas.SVDFromGeneral(jobu, jobvt, temp.Rows, temp.Cols,
            temp.DataBlock, temp.Rows, singularValues_.DataBlock,
            leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
            rightVectors.Rows);
        }
      } 
      else if ((!computeLeftVectors) && computeRightVectors
        && (computeFull))
      {
        sbyte jobu = (sbyte)'N';
        sbyte jobvt = (sbyte)'A';
        leftVectors = new DoubleMatrix(0, 0);
        rightVectors = new DoubleMatrix(A.Cols, A.Cols);
        info_ = MatrixDotNetBlas.SVDFromGeneral(jobu, jobvt, temp.Rows, temp.Cols,
          temp.DataBlock, temp.Rows, singularValues_.DataBlock,
          leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
          rightVectors.Rows);
      } 
      else if (!computeLeftVectors && !computeRightVectors)
      {
        sbyte jobz = (sbyte)'N';
        leftVectors = new DoubleMatrix(0, 0);
        rightVectors = new DoubleMatrix(0, 0);
        info_ = MatrixDotNetBlas.SVDFromGeneralDC(jobz, temp.Rows, temp.Cols,
          temp.DataBlock, temp.Rows, singularValues_.DataBlock,
          leftVectors.DataBlock, leftVectors.Rows, rightVectors.DataBlock,
          rightVectors.Rows);
      } 
      else
      {
        throw new NMathException(
          "Unrecoverable error in DoubleSVDecomp Factor method.");
      }

      // A negative code is the position of an invalid argument and becomes an exception; info -4
      // reports "Argument 4". A positive code is kept and surfaced through Fail.
      if (info_ < 0)
      {
        string msg = string.Format( "Argument {0} in dgesdd/dgesvd had an illegal value.", -info_ ); 
        throw new NMathException( msg );
      }

      // The vector fields are replaced only after the info check, but rows_, cols_,
      // singularValues_ and info_ were already overwritten above.
      leftVectors_ = leftVectors;
      // The routines return V transpose. Transposing it here makes the columns of rightVectors_
      // the right singular vectors, which RightVector(i) and Truncate rely on. An economy n x cols
      // result becomes cols x n.
      rightVectors_ = rightVectors.Transpose();
    }

    internal void Truncate( double tolerance, bool computeFull )
    {
      // A tolerance at or below zero means no truncation.
      if (tolerance <= 0)
        return;

      int where = -1;
      // Finds the first singular value below tolerance. Because the values are in decreasing
      // order, everything after it is below tolerance too. Example: 9, 3, 0.2, 0.01 with tolerance
      // 0.5 gives where = 2.
      for (int i = 0; i < singularValues_.Length; i++)
      {
        if (singularValues_[i] < tolerance)
        {
          where = i;
          break;
        }
      }

      if (where >= 0)
      {
        // Small values are set to zero rather than removed, so the vector keeps its length and
        // Rank then reports where.
        singularValues_.Set(new Range(where, Position.End), 0);
        if (!computeFull)
        {
          // Economy U and V are both stored column-wise and are cut to where columns. Full square
          // matrices keep their size, and only their singular values are zeroed.
          leftVectors_.Resize(leftVectors_.Rows, where);
          rightVectors_.Resize(rightVectors_.Rows, where);
        }
      }
    }
    #endregion
  }
}

#pragma warning restore 1591
