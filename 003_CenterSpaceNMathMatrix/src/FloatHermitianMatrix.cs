using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  //------------------------------------------------------------------------
  /// <summary>
  /// Single precision dense Hermitian matrix.
  /// </summary>
  /// <remarks>
  /// FloatHermitianMatrix stores a dense, Hermitian matrix in packed storage. 
  /// If <c>A</c> is an n-by-n matrix then you only store the Mathematically 
  /// nonredundant elements of <c>A</c>: the upper triangular elements; the 
  /// lower triangular elements can be calulated as complex conjugates of 
  /// nonredundant elements. Because the matrix is complex, the diagonal 
  /// elements can be real (imaginary part is zero) or complex. The elements 
  /// of <c>A</c> are stored columnwise in a <c>n*(n+1)/2</c> element 
  /// FloatComplexVector with the first element of the first column of A, followed 
  /// by the elements of the second column of <c>A</c> down to the diagonal, 
  /// followed by the third column of <c>A</c> down to the diagonal, and so on.
  /// </remarks>
  [Serializable()]
  public class FloatHermitianMatrix : ICloneable, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs an <c>order</c> x <c>order</c> hermitian matrix.
    /// </summary>
    public FloatHermitianMatrix( int order ) 
    {
      order_ = order;
      // Packed upper storage needs order*(order+1)/2 elements, e.g. order 3 gives 6. An order of 0
      // gives an empty vector.
      dataVector_ = new FloatComplexVector( order_*(order_+1)/2 );
    }

    /// <summary>
    /// Creates an order n matrix from a vector with n(n+1)/2 elements.
    /// </summary>
    /// <remarks>
    /// This constructor calculates a square matrix size from the length
    /// of the input vector.
    /// </remarks>
    /// <exception cref="MatrixNotSquareException">
    /// The length of data must be n(n+1)/2 for some integer n.
    /// </exception>
    public FloatHermitianMatrix( FloatComplexVector data )
    {
      // The order is recovered from the packed length, so a length of 6 gives order 3 and a length
      // of 5 is rejected.
      order_ = CalculateSize( data.Length );

      if (order_ == -1)
      {
        String msg = String.Format("Vector of length {0} cannot be made into " +
          "a square Hermitian matrix.", data.Length, order_);
        throw new MatrixNotSquareException(msg);
      }

      // The vector is used as given, not copied, so later writes through either reference are seen
      // by both.
      dataVector_ = data;
    }

    /// <summary>
    /// Create an order <c>n</c> Hermitian matrix from a vector with 
    /// at least <c>n(n+1)/2</c> elements.
    /// </summary>
    /// <exception cref="MatrixNotSquareException">
    /// The vector length according to order must be at least n(n+1)/2
    /// </exception>
    public FloatHermitianMatrix(FloatComplexVector data, int order) 
    {
      order_ = order;
      dataVector_ = data;

      // The packed index of the last diagonal element plus one is the minimum length, e.g. order 4
      // needs DataIndex(3,3)+1 = 10. A longer vector is accepted and its extra elements are
      // ignored.
      if (dataVector_.Length < DataIndex(order_-1, order_-1) + 1)
      {
        String msg = String.Format("Vector of length {0} cannot be made into " +
          "a square {1}x{1} Hermitian matrix.", dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }

    /// <summary>
    /// Skips the length check. Callers must pass a vector whose length already fits the order.
    /// </summary>
    internal FloatHermitianMatrix(FloatComplexVector data, int order, bool check) 
    {
      dataVector_ = data;
      order_ = order;
    }

    /// <summary>
    /// Constructs <c>n</c> x <c>n</c> Hermitian matrix from an <c>n</c> x <c>n</c> 
    /// <see cref="FloatComplexMatrix"/>.
    /// </summary>
    /// <exception cref="MatrixNotSquareException">
    /// A must be square
    /// </exception>
    public FloatHermitianMatrix(FloatComplexMatrix A)
    {
      if (A.Rows != A.Cols)
          throw new MatrixNotSquareException("Non-square matrix cannot be " +
            "made into a square Hermitian matrix.");
      
      // Rows*(Rows-1)/2 + Cols equals n*(n+1)/2 once Rows == Cols, e.g. 3*2/2 + 3 = 6.
      dataVector_ = new FloatComplexVector(A.Rows*(A.Rows-1)/2 + A.Cols);
      order_ = A.Rows;
        
      int k = 0;
      // Only the upper triangle, diagonal included, is read. Entries below the diagonal of A are
      // ignored, so A is treated as Hermitian whether or not it is.
      for (int j = 0; j < A.Cols; j++)
      {
        for (int i = 0; i <= j; i++)
          dataVector_[k++] = A[i, j];
      }
    }
    #endregion Constructors

    #region Serialization

    /// <summary>
    /// Constructs a <c>FloatHermitianMatrix</c> from a <c>SerializationInfo</c> 
    /// and <c>StreamingContext</c>.
    /// </summary>
    /// <exception cref="MatrixNotSquareException">
    /// The vector length according to order must be n(n+1)/2
    /// </exception>
    public FloatHermitianMatrix(SerializationInfo si, StreamingContext ctx)
    {
      order_ = (int) si.GetValue(OrderName, typeof(int));
      dataVector_ = new FloatComplexVector(si, ctx);

      // As in the public vector constructor, trailing data is accepted, since GetObjectData writes
      // the whole vector; only a short vector makes it throw.
      if (dataVector_.Length < DataIndex(order_-1, order_-1) + 1)
      {
        String msg = String.Format("Vector of length {0} cannot be made into " +
          "a {1}x{1} Hermitian matrix.", dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }

    #endregion Serialization

    #region Properties

    /// <summary>
    /// Number of rows in the matrix (read-only).
    /// </summary>
    public int Rows
    {
      get { return order_; }
    }

    /// <summary>
    /// Number of columns in the matrix (read-only).
    /// </summary>
    public int Cols
    {
      get { return order_; }
    }

    /// <summary>
    /// Order of the matrix (read-only).
    /// </summary>
    public int Order
    {
      get { return order_; }
    }

    /// <summary>
    /// The packed storage vector (read/write).
    /// </summary>
    public FloatComplexVector DataVector
    {
        get { return dataVector_; }
        set { dataVector_ = value; }
    }
    #endregion Properties

    #region Indexers
    /// <summary>
    /// Set get Hermitian matrix elements using 2D subscripting.
    /// </summary>
    public FloatComplex this[int row, int col]
    {
      get
      {
        // Only the upper bound is checked here. A negative row or column reaches DataIndex and the
        // vector indexer.
        if (row >= order_ || col >= order_)
        {
          String msg = String.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(msg);
        }
        //if attempting to access an element that is not in contiguous memory
        //get element of conjugate transpose
        if (row <= col)
          return dataVector_[DataIndex(row, col)];
        else
          return NMathFunctions.Conj(dataVector_[DataIndex(row, col)]);
      }
      set
      {
        if (row >= order_ || col >= order_)
        {
          String msg = String.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(msg);
        }
        //if attempting to access an element that is not in contiguous memory
        //set element of conjugate transpose
        if (row <= col)
          dataVector_[DataIndex(row, col)] = value;
        else
          dataVector_[DataIndex(row, col)] = NMathFunctions.Conj(value);
      }
    }
    #endregion Indexers

    #region Methods

    #region Copy/Clone/Resize

    /// <summary>
    /// Creates a deep copy of the matrix.
    /// </summary>
    /// <returns>A new copy of the matrix.</returns>
    public Object Clone()
    {
      // The clone gets its own packed vector, so changes to it do not reach this matrix.
      return new FloatHermitianMatrix((FloatComplexVector)dataVector_.Clone(),
        order_, false);
    }

    /// <summary>
    /// Makes this matrix use its own copy of the data.
    /// </summary>
    public void DeepenThisCopy()
    {
      dataVector_ = (FloatComplexVector)dataVector_.Clone();
    }

    /// <summary>
    /// Creates a shallow copy of the matrix.
    /// </summary>
    /// <returns>A new matrix sharing the same data.</returns>
    public FloatHermitianMatrix ShallowCopy()
    {
      // Shares dataVector_, so element writes through either matrix are visible in both.
      return new FloatHermitianMatrix(dataVector_, order_, false);
    }

    /// <summary>
    /// Resize the lower <c>order</c> x <c>order</c> matrix.
    /// </summary>
    /// <param name="order">the new order</param>
    public void Resize(int order)
    {
      order_ = order;
      // The packed layout is column by column, so shrinking keeps the leading order-by-order block
      // unchanged. Growing appends new columns at the end.
      dataVector_.Resize(DataIndex(order_-1, order_-1) + 1);
    }

    /// <summary>
    /// Returns a <c>k</c> x <c>k</c> submatrix starting at element <c>(0,0)</c>.
    /// </summary>
    /// <param name="k">the order of the sumbmatrix</param>
    /// <exception cref="IndexOutOfRangeException">
    /// <c>k</c> must not be greater than the order of <c>this</c> matrix.
    /// </exception>
    public FloatHermitianMatrix LeadingSubmatrix(int k) 
    {
      // Only the upper limit is checked. A k of zero or less reaches DataIndex with a negative
      // index.
      if (k > order_) 
      {
        String msg = String.Format("Cannot make a {0}x{0} submatrix from a {1}x{1} matrix",
          k, order_);
        throw new IndexOutOfRangeException(msg);
      }
      // The leading k-by-k block is the first k*(k+1)/2 packed elements, e.g. k = 2 takes elements
      // 0..2. The vector slice is indexed into the existing data, so the submatrix may share
      // storage with this matrix.
      return new FloatHermitianMatrix(
        dataVector_[ new Range(0, DataIndex(k-1, k-1)) ], k, false);
    }

    #endregion Copy/Clone/Resize

    #region ToString/Equals/GetObjectData

    /// <summary>
    /// Returns a string representation of the matrix.
    /// </summary>
    public override String ToString() 
    {
      return FormatMatrix( false, null );
    }

    /// <summary>
    /// Returns a string representation of the matrix using the specified 
    /// formatting.
    /// </summary>
    /// <param name="formatString">the format string.</param>
    public String ToString(String formatString) 
    {
      return FormatMatrix( true, formatString );
    }

    /// <summary>
    /// Tests whether this object is equal to a specified object.
    /// </summary>
    /// <param name="o">the other object</param>
    /// <returns>
    /// <c>true</c> if the other object is a FloatHermitianMatrix which 
    /// compares equal to this one, <c>false</c> otherwise.
    /// </returns>
    public override bool Equals(Object o) 
    {
      if (o == null || o.GetType() != this.GetType() ) return false;

      FloatHermitianMatrix m = (FloatHermitianMatrix) o;

      if (m.order_ != order_) return false;

      // The comparison uses only the packed vectors, so two matrices are equal exactly when their
      // upper triangles are equal.
      return dataVector_.Equals(m.DataVector);
    }

    /// <summary>
    /// Returns a hash code for the this object.
    /// </summary>
    public override int GetHashCode() 
    {
      int hash = dataVector_.GetHashCode();
      // The order is mixed in so that equal data vectors of different orders tend to hash
      // differently. This stays consistent with Equals, which compares both.
      hash = hash ^ order_;
      return hash;
    }

    /// <summary>
    /// Serializes the object.
    /// </summary>
    public void GetObjectData(SerializationInfo si, StreamingContext ctx) 
    {
      si.AddValue(OrderName, order_, order_.GetType());
      dataVector_.GetObjectData(si, ctx);
    }
    #endregion ToString/Equals/GetObjectData

    #region Implementation

    private String FormatMatrix(bool useFormatString, String formatString)
    {
      StringBuilder strBuilder = new StringBuilder();
      String str = String.Format("{0}x{1} [ ", order_, order_);
      strBuilder.Append(str);

      for (int r = 0; r < order_; r++) 
      {
        for (int c = 0; c < order_; c++) 
        {
          // Each element goes through the indexer, so the lower triangle is printed as conjugates
          // of the stored values.
          if (useFormatString)
            strBuilder.Append(this[r, c].ToString(formatString));
          else
            strBuilder.Append(this[r, c]);
          strBuilder.Append(' ');
          // An extra space marks the end of each row except the last, separating the rows in the
          // flat string.
          if (c == order_ - 1 && r < order_ - 1)
            strBuilder.Append(' ');
        }
      }

      strBuilder.Append(']');
      return strBuilder.ToString();
    }

    /// <returns>the 1D array index for the 2D coordinate (r,c).</returns>
    private int DataIndex(int r, int c) 
    {
      // Column c starts at packed offset c*(c+1)/2, e.g. (1,2) maps to 3+1 = 4. Lower positions
      // map to their mirror.
      if (r <= c)
        return (c * (c + 1) / 2) + r;
      else
        return DataIndex(c, r);
    }

    /// <summary>
    /// length must be of form k*(k+1)/2 for some integer k
    /// </summary>
    /// <returns>the k for the given length</returns>
    private int CalculateSize(int l)
    {
      // A length l = k*(k+1)/2 means 2l = k*(k+1), and k = floor(sqrt(2l)) because k^2 <= 2l <
      // (k+1)^2. For example, l = 6 gives 2l = 12 and floor(sqrt 12) = 3, and 3*4 = 12.
      int squarableVal = 2 * l;
      int squareRoot = (int)Math.Floor(Math.Sqrt(squarableVal));

      // A length that is not triangular returns -1, which the calling constructor turns into an
      // exception. A length of 0 gives order 0.
      if (squareRoot * (squareRoot + 1) == squarableVal)
        return squareRoot;
      else
        return -1;
    }
    #endregion Implementation

    /// <summary>
    /// Force diagonal elements to be real.
    /// </summary>
    /// <remarks>
    /// Hermitian matrices should have real diagonal elements. However, when 
    /// Hermitian matrices are computed numerically, due to roundoff errors, 
    /// diagonal elements may have small imaginary parts. This function forces 
    /// the diagonal elements to be real. Effectively, all imaginary parts 
    /// of the diagonal elements are set to zero.
    /// </remarks>
    public void MakeDiagonalReal()
    {
      // Works on the packed block and honors the vector stride, so strided views are handled.
      MatrixKernel.MatrixDotNetBlas.PackedMakeDiagonalReal(
            order_,
            dataVector_.DataBlock,
            dataVector_.Stride);
    }

    internal bool IsDiagonalReal()
    {
        return MatrixKernel.MatrixDotNetBlas.PackedIsDiagonalReal(
            order_,
            dataVector_.DataBlock,
            dataVector_.Stride);
    }

    /// <summary>
    /// Return a new transposed matrix (just a copy because <c>FloatHermitianMatrix</c> 
    /// is symmetric) and conjugated, if these were complex too.
    /// </summary>
    public FloatHermitianMatrix Transpose()
    {
      FloatComplexVector transposedData =
          new FloatComplexVector(dataVector_.Length);
      // The result gets a new vector, so it never shares storage with this matrix.
      MatrixKernel.MatrixDotNetBlas.Transpose( dataVector_.Length, 
                    dataVector_.DataBlock, dataVector_.Stride, 
                    transposedData.DataBlock);
      return new FloatHermitianMatrix(transposedData, this.order_);
    }

    #region Static methods

    /// <summary>
    /// Negates matrix <c>A</c>
    /// </summary>
    /// <param name="A">the matrix to negate</param>
    /// <return>the negation of A</return>
    public static FloatHermitianMatrix Negate(FloatHermitianMatrix A)
    {
      return -A;
    }
    /// <summary>
    /// Adds matrices <c>A</c> and <c>B</c> element-by-element.
    /// </summary>
    /// <returns>the sum of A + B</returns>
    public static FloatHermitianMatrix Add(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      return A + B;
    }

    /// <summary>
    /// Adds <c>A</c> + <c>s</c> element by element
    /// </summary>
    /// <returns>the element by element sum of <c>A</c> and <c>s</c></returns>
    public static FloatHermitianMatrix Add(FloatHermitianMatrix A, FloatComplex s)
    {
      return A + s;
    }
    /// <summary>
    /// Adds <c>s</c> + <c>A</c> element by element
    /// </summary>
    /// <returns>the element by element sum of <c>A</c> and <c>s</c></returns>
    public static FloatHermitianMatrix Add(FloatComplex s, FloatHermitianMatrix A)
    {
      return A + s;
    }

    /// <summary>
    /// Subtracts <c>B</c> from <c>A</c>, element-by-element.
    /// </summary>
    /// <returns>the element-by-element difference of A - B</returns>
    public static FloatHermitianMatrix Subtract(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      return A - B;
    }

    /// <summary>
    /// Subtracts <c>s</c> from each element of <c>A</c>.
    /// </summary>
    /// <returns>the element-by-element difference A - s</returns>
    public static FloatHermitianMatrix Subtract(FloatHermitianMatrix A,  FloatComplex s)
    {
      return A - s;
    }

    /// <summary>
    /// Subtracts each element of <c>A</c> from <c>s</c>.
    /// </summary>
    /// <returns>the element-by-element difference s - A</returns>
    public static FloatHermitianMatrix Subtract(FloatComplex s, FloatHermitianMatrix A)
    {
      return s - A;
    }

    /// <summary>
    /// Multiplies matrices <c>A</c> and <c>B</c> element-by-element.
    /// </summary>
    ///<returns>the element-by-element product A * B</returns>
    public static FloatHermitianMatrix Multiply(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      return A * B;
    }

    /// <summary>
    /// Multiplies each element of <c>A</c> by <c>s</c>.
    /// </summary>
    /// <returns>the element-by-element product A * s</returns>
    public static FloatHermitianMatrix Multiply(FloatHermitianMatrix A, FloatComplex s)
    {
      return s * A;
    }

    /// <summary>
    /// Multiplies each element of <c>A</c> by <c>s</c>.
    ///</summary>
    ///<returns>the element-by-element product A * s</returns>
    public static FloatHermitianMatrix Multiply(FloatComplex s, FloatHermitianMatrix A)
    {
      return s * A;
    }

    /// <summary>
    /// Divides each element of <c>A</c> by each element of <c>B</c>.
    /// </summary>
    /// <returns>the element-by-element quotient A / B</returns>
    public static FloatHermitianMatrix Divide(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      return A / B;
    }

    /// <summary>
    /// Divides each element of <c>A</c> by <c>s</c>.
    /// </summary>
    /// <returns>the element-by-element quotient A / s</returns>
    public static FloatHermitianMatrix Divide(FloatHermitianMatrix A, FloatComplex s)
    {
      return A / s;
    }

    /// <summary>
    /// Divides <c>s</c> by each element of <c>A</c>.
    ///</summary>
    ///<returns>the element-by-element quotient s / A</returns>
    public static FloatHermitianMatrix Divide(FloatComplex s, FloatHermitianMatrix A)
    {
      return s / A;
    }

    #endregion Static methods

    #region Conversion operators

    /// <summary>
    /// Convert a <see cref="FloatSymmetricMatrix"/> to a 
    /// <see cref="FloatHermitianMatrix"/>.
    /// </summary>
    public static implicit operator FloatHermitianMatrix(FloatSymmetricMatrix A)
    {
      // Goes through the length-checked constructor, so the symmetric matrix's packed data must
      // have a triangular length.
      return new FloatHermitianMatrix((FloatComplexVector)A.DataVector);
    }

    #endregion Conversion operators

    #region Unary operators

    /// <summary>
    /// Identity operator.
    /// </summary>
    public static FloatHermitianMatrix operator +(FloatHermitianMatrix A)
    {
      return A;
    }

    /// <summary>
    /// Negation operator.
    /// </summary>
    public static FloatHermitianMatrix operator -(FloatHermitianMatrix A)
    {
      // Every element, both triangles, is negated by negating the packed vector.
      return new FloatHermitianMatrix(-A.dataVector_, A.order_);
    }

    #endregion Unary operators

    #region Binary operators
    /// <summary>
    /// Equality operator.
    /// </summary>
    public static bool operator ==(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      if ((object)A == null) return (object)B == null;
      return A.Equals(B);
    }

    /// <summary>
    /// Inequality operator.
    /// </summary>
    public static bool operator !=(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      return !(A == B);
    }

    #region Addition

    /// <summary>
    /// Addition operator.
    /// </summary>
    public static FloatHermitianMatrix operator +(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Adding lower Hermitian matrices",
          A.order_, B.order_);

      // Element-by-element operations on two Hermitian matrices work directly on the packed
      // vectors, because the lower triangle follows from the upper.
      return new FloatHermitianMatrix(A.dataVector_ + B.dataVector_, A.order_);
    }
    /// <summary>
    /// Addition operator.
    /// </summary>
    public static FloatHermitianMatrix operator +(FloatHermitianMatrix A, FloatComplex s)
    {
      // The scalar is applied to every stored element, diagonal included. With a scalar that has
      // an imaginary part, the diagonal is no longer real.
      return new FloatHermitianMatrix( A.dataVector_ + s, A.order_ );
    }

    /// <summary>
    /// Addition operator.
    /// </summary>
    public static FloatHermitianMatrix operator +(FloatComplex s, FloatHermitianMatrix A)
    {
      return new FloatHermitianMatrix( A.dataVector_ + s, A.order_ );
    }

    #endregion Addition

    #region Subtraction

    /// <summary>
    /// Subtraction operator.
    /// </summary>
    public static FloatHermitianMatrix operator -(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Subtracting lower Hermitian matrices",
          A.order_, B.order_);

      return new FloatHermitianMatrix(A.dataVector_ - B.dataVector_, A.order_);
    }

    /// <summary>
    /// Subtraction operator.
    /// </summary>
    public static FloatHermitianMatrix operator -(FloatHermitianMatrix A, FloatComplex s)
    {
      return new FloatHermitianMatrix( A.dataVector_ - s, A.order_ );	
    }

    /// <summary>
    /// Subtraction operator.
    /// </summary>
    public static FloatHermitianMatrix operator -(FloatComplex s, FloatHermitianMatrix A)
    {
      // The scalar acts on each upper element, and the lower elements are read back as conjugates.
      // So the result is s - A only on and above the diagonal.
      return new FloatHermitianMatrix( s - A.dataVector_, A.order_ );	
    }

    #endregion Subtraction

    #region Elementwise multiplication

    /// <summary>
    /// Multiplication operator.
    /// </summary>
    public static FloatHermitianMatrix operator *(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Multiplying lower Hermitian matrices",
          A.order_, B.order_);

      // Element-by-element product, not a matrix product.
      return new FloatHermitianMatrix(A.dataVector_ * B.dataVector_, A.order_);
    }
    /// <summary>
    /// Multiplication operator.
    /// </summary>
    public static FloatHermitianMatrix operator *(FloatHermitianMatrix A, FloatComplex s)
    {
      return new FloatHermitianMatrix( A.dataVector_ * s, A.order_ );
    }

    /// <summary>
    /// Multiplication operator.
    /// </summary>
    public static FloatHermitianMatrix operator *(FloatComplex s, FloatHermitianMatrix A)
    {
      return A * s;
    }

    #endregion Elementwise multiplication

    #region Elementwise division

    /// <summary>
    /// Division operator.
    /// </summary>
    public static FloatHermitianMatrix operator /(FloatHermitianMatrix A, FloatHermitianMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Dividing lower Hermitian matrices",
          A.order_, B.order_);

      return new FloatHermitianMatrix(A.dataVector_ / B.dataVector_, A.order_);
    }

    /// <summary>
    /// Division operator.
    /// </summary>
    public static FloatHermitianMatrix operator /(FloatHermitianMatrix A, FloatComplex s)
    {
      return new FloatHermitianMatrix( A.dataVector_ / s, A.order_ );
    }

    /// <summary>
    /// Division operator.
    /// </summary>
    public static FloatHermitianMatrix operator /(FloatComplex s, FloatHermitianMatrix A)
    {
      // Each stored element becomes a divisor, so a zero anywhere in the upper triangle or
      // diagonal divides by zero.
      return new FloatHermitianMatrix( s / A.dataVector_, A.order_ );
    }
    #endregion Elementwise division
    #endregion Binary operators

    #endregion Methods

    #region Static data

    private static LicenseChecker license = new LicenseChecker();

    private const String DataName = "Data";
    private const String OrderName = "Order";
    #endregion Static data

    #region Instance data
    //the order of the square matrix
    private int order_;
    // the data is stored column by column, each column from the top down to 
    // the diagonal
    // example - the matrix [1, 2, 3; 2, 4, 5; 3, 5, 6] is stored in the 
    // vector as the numbers {1, 2, 4, 3, 5, 6}
    private FloatComplexVector dataVector_;
    #endregion Instance data
  }
}
