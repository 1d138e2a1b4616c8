using System;
using System.Text;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

  /// <summary>
  /// Wraps a <see cref="CenterSpace.NMath.Core.FloatVector">FloatVector</see>
  /// and makes it behave as a square upper triangular matrix.
  /// </summary>
  /// 
  /// <remarks>
  /// <para>The storage for the square upper triangular matrix is a vector
  /// holding the upper triangular elements column by column, where the first
  /// column contributes one element, the second column two elements, and so
  /// on.  The upper triangular matrix is, by definition, square.</para>
  /// <para>Here is an example illistrating the matrix to vector mapping:</para>
  ///   <!--#begin code sample -->
  ///   <example>
  ///     <code lang="C#">
  /// // Support we have a matrix A \in \mathbb{R}^{3\times3}, A = [a_{rc}].
  /// // Then 
  /// //
  /// //     [ a00, a01, a02 ] 
  /// // A = [  0,  a11, a12 ]
  /// //     [  0,   0,  a22 ]
  /// //
  /// // is stored as [a00, a01, a11, a02, a12, a22]
  ///     </code>
  ///   </example>
  /// </remarks>  
  ///
  [Serializable]
    public class FloatUpperTriMatrix : ICloneable, ISerializable
  {

    #region Constructors

    /// <summary>
    /// Constructs an upper triangular matrix,
    /// allocating space for all its elements
    /// </summary>
    /// <param name="order">the number of rows and columns</param>  
    public FloatUpperTriMatrix( int order )
    {
      // The vector holds order*(order+1)/2 elements; for order 3, DataIndex(2,2)+1 = 5+1 = 6.
      order_ = order;
      dataVector_ = new 
              FloatVector(DataIndex(order_-1,order_-1)+1);
    }

    /// <summary>
    /// Constructs an upper triangular matrix using given vector of data.
    /// </summary>
    /// <param name="data">a <see cref="CenterSpace.NMath.Core.FloatVector">
    /// FloatVector</see> of data ordered column wise.</param>
    public FloatUpperTriMatrix( FloatVector data )
    {
      // CalculateSize returns -1 when the length is not a triangular number, e.g. 5; a length of 6
      // gives order 3.
      order_ = CalculateSize(data.Length);

      if (order_ == -1)
      {
        string message = String.Format( "Vector of length {0} " +
          "cannot be made into a square triangular matrix.", data.Length,
          order_ );
        throw new MatrixNotSquareException( message );	
      }
      // The given vector is stored as is, so later changes to it show up in this matrix and the
      // other way round.
      dataVector_ = data;
    }

    /// <summary>
    /// Constructs a <see cref="CenterSpace.NMath.Matrix.FloatUpperTriMatrix">
    /// FloatUpperTriMatrix</see> using given vector of data and order.
    /// </summary>
    /// <param name="data">a <see cref="CenterSpace.NMath.Core.FloatVector">
    /// FloatVector</see> of data ordered column wise.</param>
    /// <param name="order">the order, or number of rows and columns</param>  
    public FloatUpperTriMatrix( FloatVector data, int order )
    {
      order_ = order;
      dataVector_ = data;
      // Only a short vector is rejected. A longer one is accepted, and the elements past
      // order*(order+1)/2 are never reached by the indexer.
      if (dataVector_.Length < DataIndex(order_-1,order_-1)+1)
      {
        string message = String.Format( "Vector of length {0} " +
          "cannot be made into a square {1}x{1} triangular matrix.",
          dataVector_.Length, order_ );
        throw new MatrixNotSquareException( message );	
      }
    }

    /// <summary>
    /// Constructs a <see cref="CenterSpace.NMath.Matrix.FloatUpperTriMatrix">
    /// FloatUpperTriMatrix</see> using given vector of data and order.
    /// </summary>
    /// <param name="data">a <see cref="CenterSpace.NMath.Core.FloatVector">
    /// FloatVector</see> of data ordered column wise.</param>
    /// <param name="order">the order, or number of rows and columns</param>  
    /// <param name="check">not used; no checks are made on the data
    /// vector.</param>
    internal FloatUpperTriMatrix( FloatVector data, int order, bool check )
    {
      // "check" is just being used as a dummy parameter to distinguish
      // this constructor from the public one
      dataVector_ = data;
      // No length check is made here. Callers must pass a vector with at least order*(order+1)/2
      // elements in the column-wise layout.
      order_ = order;
    }

    /// <summary>
    /// Constructs an upper triangular matrix from the upper triangular
    /// portion of the given <see cref="CenterSpace.NMath.Core.FloatMatrix">
    /// general matrix</see>.  The matrix must be square.
    /// </summary>
    /// <param name="A">a general <see
    /// cref="CenterSpace.NMath.Core.FloatMatrix">FloatMatrix</see>.</param>
    public FloatUpperTriMatrix( FloatMatrix A )
    {
      // Only the upper triangle of A is read. Values below its diagonal are dropped without
      // notice.
      if ( A.Rows != A.Cols )
      {
        string message = "Non-square matrix cannot be made into a square " +
          "triangular matrix.";
        throw new MatrixNotSquareException( message );	
      }
      // The size n*(n-1)/2 + n is n*(n+1)/2; for n = 3 that is 3 + 3 = 6.
      dataVector_ = new FloatVector(A.Rows*(A.Rows-1)/2 + A.Cols);
      order_ = A.Rows;

      int index = 0;
      // Walking column by column, and down each column to the diagonal, fills the vector in the
      // same order DataIndex expects.
      for(int j = 0; j < A.Cols; j++) 
      {
        for( int i=0; i<=j; i++)
          dataVector_[index++] = A[i,j] ;
      }
    }

    /// <summary>
    /// Constructs an upper triangular matrix from a leading sub-matrix 
    /// of the given <see cref="CenterSpace.NMath.Core.FloatMatrix">
    /// general matrix</see>. 
    /// </summary>
    /// <param name="A">a general <see 
    /// cref="CenterSpace.NMath.Core.FloatMatrix">FloatMatrix</see>
    /// </param>
    /// <param name="order">The size of the square sub-matrix to take 
    /// from the upper triangular part of <paramref name="A"/></param>
    /// <returns>A <see 
    /// cref="CenterSpace.NMath.Matrix.FloatUpperTriMatrix">FloatUpperTriMatrix
    /// </see></returns>
    /// 
    /// <exception cref="IndexOutOfRangeException">Thrown if <paramref 
    /// name="order"/> is greater than the smaller dimension of <paramref 
    /// name="A"/>.</exception>   
    /// 
    public FloatUpperTriMatrix( FloatMatrix A, int order ) 
    {	
      // The leading submatrix can be no larger than the smaller dimension of A, so a 3x5 A allows
      // an order of at most 3.
      order_ = (A.Rows < A.Cols) ? A.Rows: A.Cols; 

      if (order > order_)
      {
        string message = String.Format(
          "{0} x {0} leading submatrix is out of bounds.",order);
        throw new IndexOutOfRangeException( message );
      }

      order_ = order;

      // The storage size is order*(order+1)/2, the same count as in the square-matrix constructor.
      dataVector_ = new FloatVector(order_*(order_-1)/2 + order_);

      int index = 0;
      for(int j = 0; j < order_; j++) 
      {
        for( int i=0; i<=j; i++)
          dataVector_[index++] = A[i,j] ;
      }

    }

    /// <summary>
    /// Constructs an upper triangular matrix from the given symmetric matrix
    /// </summary>
    /// <param name="A">The symmetric matrix
    /// <see cref="CenterSpace.NMath.Matrix.FloatSymmetricMatrix">
    /// FloatSymmetricMatrix</see>.
    /// </param>
    public FloatUpperTriMatrix( FloatSymmetricMatrix A ) :
      this( A.DataVector, A.Order )
    {
    }

    /// <summary>
    /// Constructs an upper triangular matrix from deserialized data.
    /// </summary>
    /// <param name="si">The serialization info)</param>
    /// <param name="ctx">The streaming context)</param>
    public FloatUpperTriMatrix( SerializationInfo si, StreamingContext ctx ) 
    {
      // The order is read first, because the length check below depends on it.
      order_ = (int)si.GetValue(OrderName, typeof(int));

      dataVector_ = new 
              FloatVector(si,ctx);

      // As in the (data, order) constructor, this check requires a large enough length, so a
      // stream with extra elements, which GetObjectData writes, is accepted.
      if (dataVector_.Length < DataIndex(order_-1,order_-1)+1)
      {
        string message = String.Format( "Vector of length {0} " +
          "cannot be made into a square {1}x{1} triangular matrix.",
          dataVector_.Length, order_ );
        throw new MatrixNotSquareException( message );	
      }

    }
    
    #endregion Constructors

    #region Methods and Properties

    /// <summary>
    /// The number of rows of the matrix.
    /// </summary>
    public int Rows
    {
      get { return order_; }
    }

    /// <summary>
    /// The number of columns of the matrix.
    /// </summary>
    public int Cols
    {
      get { return order_; }
    }

    /// <summary>
    /// The order, or number of rows and columns in the matrix.
    /// </summary>
    public int Order
    {
      get { return order_; }
    }

    /// <summary>
    /// The underlying storage for the upper triangular matrix.
    /// </summary>
    public FloatVector DataVector
    {
      get { return dataVector_; }
    }

    #region Indexer

    /// <summary>
    /// Gets or sets an element of an upper triangular matrix by indexes.
    /// </summary>
    /// 
    /// <remarks>
    /// To set an element you must give a value
    /// within the upper triangular region of the matrix.  
    /// A <see cref="NonModifiableElementException"/> will be thrown if you
    /// try to set an element that is outside this region.
    /// </remarks>
    /// 
    /// <param name="row">The row of the matrix.</param>
    /// <param name="col">The column of the matrix.</param>
    /// 
    /// <exception cref="IndexOutOfRangeException">If the given index is 
    /// out-of-bounds.</exception>
    /// 
    /// <exception cref="NonModifiableElementException">If you try to set 
    /// an element that is outside of the upper triangular region to a nonzero
    /// value.</exception>
    /// 
    public float this[ int row, int col ]  
    {
      get { 
        // Only the upper bound is checked here. The bound is the same for rows and columns because
        // the matrix is square.
        if (row >= order_ || col >= order_)  
        {	
          string message = String.Format( 
            "({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException( message );
        }
        // Elements below the diagonal are not stored and always read as zero.
        if (row > col ) 
          return 0.0f; 
        else 
          return dataVector_[DataIndex(row,col)];
      }
      set {
        if ( row >= order_ || col >= order_)  
        {
          string message =  String.Format( "({0},{1}) is out of bounds.", 
            row, col);
          throw new IndexOutOfRangeException( message );
        }
        // Writing zero below the diagonal is accepted and ignored, so whole-matrix copy loops
        // still work. Any nonzero value there throws.
        if( row > col) 
        {
          if (value != 0.0f) {
            string exception = String.Format( 
              "({0},{1}) is outside the upper triangular region of the matrix.",     
              row, col);
            throw new 
              NonModifiableElementException( exception );
          }
        }
        else
          dataVector_[DataIndex(row,col)] = value;
      }
    }

    #endregion Indexer

    /// <summary>
    /// Creates a copy of this upper triangular matrix.
    /// </summary>
    /// <returns>A copy of this matrix</returns>
    public object Clone()
    {
      // The data vector is cloned, so the copy does not share storage with this matrix. The
      // unchecked constructor is used because the length is already valid.
      return new FloatUpperTriMatrix((FloatVector)dataVector_.Clone(), 
        order_,false);
    }

    /// <summary>
    /// Makes this upper triangular matrix a deep copy by cloning 
    /// its underlying data. 
    /// </summary>
    public void DeepenThisCopy()
    {
      // After this call the matrix no longer shares its data with any shallow copy or with a
      // vector passed to a constructor.
      dataVector_ = (FloatVector) dataVector_.Clone();
    }

    /// <summary>
    /// Creates a shallow copy of this upper triangular matrix by 
    /// aliasing the underlying data.
    /// </summary>
    /// <returns>A shallow copy of this matrix</returns>
    public FloatUpperTriMatrix ShallowCopy()
    {
      // Both matrices use the same vector, so a write through either one shows in the other.
      return new FloatUpperTriMatrix(dataVector_,order_,false);
    }

    /// <summary>
    /// Creates a leading sub-matrix of this 
    /// upper triangular matrix.
    /// </summary>
    /// <param name="k">The order</param>
    /// <returns>the leading <paramref name="k"/> sub-matrix.</returns>
    public FloatUpperTriMatrix LeadingSubmatrix(int k) 
    {
      // Because columns are stored in order, the first k columns form a prefix of the vector. For
      // k = 2 that is elements 0 through DataIndex(1,1) = 2, which are a00, a01 and a11.
      if (k > order_)
      {
        string message =  String.Format(
          "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", k, order_);
        throw new IndexOutOfRangeException( message );
      }

      FloatVector x = 
        dataVector_[new Range(0,DataIndex(k-1,k-1))];

      return new FloatUpperTriMatrix(x,k,false);
    }

    /// <summary>
    /// Resizes the upper triangular matrix to a square matrix of the given 
    /// order
    /// </summary>
    /// <param name="order">The order of the new matrix.</param>
    public void Resize( int order )
    {
      // The new order is set before the resize, because DataIndex uses it to work out the new
      // length.
      order_ = order;
      // Growing or shrinking only changes the tail of the vector. The leading columns keep their
      // positions, so existing elements stay at the same (row, col).
      dataVector_.Resize(DataIndex(order_-1,order_-1)+1);
    }

    /// <summary>
    /// Converts the matrix to a string.
    /// </summary>
    /// <returns>a <see cref="string">string</see> version of
    /// the matrix.</returns>
    public override string ToString()
    {
      return FormatMatrix(false,null);
    }

    /// <summary>
    /// Converts the matrix to a formatted string.
    /// </summary>
    /// <param name="formatString">A format string as expected by
    /// <see cref="Single.ToString(string)"/>.</param>
    /// <returns>a <see cref="string">string</see> version of
    /// the matrix.</returns>
    public string ToString(string formatString)
    {
      return FormatMatrix(true,formatString);
    }

    /// <summary>
    /// Tests for matrix equality.
    /// </summary>
    /// <param name="o">The object to compare</param>
    /// <returns>True if both objects are of this type and have equal values
    ///</returns>
    public override bool Equals(object o)
    {
      // Matching the exact type is required, so an instance of a derived class never equals an
      // instance of this class.
      if( o == null || o.GetType()!=this.GetType())
        return false;

      FloatUpperTriMatrix A = (FloatUpperTriMatrix) o;

      // Orders are compared first. Two vectors of equal length always mean equal orders, but this
      // gives a fast rejection.
      if (A.order_ != order_)
        return false;

      return dataVector_.Equals(A.DataVector);
    }

    /// <summary>
    /// Returns the hash code for this matrix.
    /// </summary>
    /// <returns>The hash code</returns>
    public override int GetHashCode()
    {
      int hashCode = dataVector_.GetHashCode();
      // Mixing in the order keeps the hash consistent with Equals, which compares the order as
      // well as the data.
      hashCode ^= order_ ;
      return hashCode;
    }


    /// <summary>
    /// Serializes matrix data.
    /// </summary>
    /// <remarks>
    /// Necessary for implementation of 
    /// <see cref="System.Runtime.Serialization.ISerializable">
    /// ISerializable</see> interface.
    /// </remarks>
    /// <param name="si">Serialization info to hold data fields</param>
    /// <param name="ctx">Streaming context for serialization</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The order is written under its own name. The vector adds its own fields, and the
      // deserializing constructor reads them back with the FloatVector serialization constructor.
      si.AddValue(OrderName, order_, order_.GetType());
      dataVector_.GetObjectData(si,ctx);
    }

    /// <summary>
    /// Returns the transpose of this matrix.
    /// </summary>
    /// <returns>a FloatLowerTriMatrix that is the 
    /// <see cref="CenterSpace.NMath.Matrix.FloatLowerTriMatrix">
    /// FloatLowerTriMatrix</see> the transpose of this matrix.</returns>
    public FloatLowerTriMatrix Transpose()
    {
      // The column-wise upper layout is passed unchanged to FloatLowerTriMatrix. No copy is made,
      // so the transpose shares storage with this matrix.
      return new FloatLowerTriMatrix(dataVector_, order_, false);
    }

    #region Implementation

    private const string DataName = "Data";
    private const string OrderName = "Order";

    private int order_;
    private FloatVector dataVector_;

    private string FormatMatrix(bool useFormatString, string formatString)
    {
      Single zero = 0.0f;
      StringBuilder buff = new StringBuilder();
      // The text starts with the dimensions, e.g. "3x3 [ ".
      string matrixBrackets = String.Format("{0}x{1} [ ",order_,order_);
      buff.Append(matrixBrackets);
      for( int r = 0; r < order_ ; r++ )
      { 
        for( int c = 0; c < order_ ; c++ )   
        {
          if (r > c)
            if( useFormatString )
              buff.Append(zero.ToString(formatString));
            else
              buff.Append(zero);
          else
            if( useFormatString )
              buff.Append(dataVector_[DataIndex(r,c)].ToString(formatString));
            else
              buff.Append(dataVector_[DataIndex(r,c)]);
          
          buff.Append(' ');
          // An extra space is added after each row except the last, to mark where the rows break.
          if(c == order_-1 && r < order_-1)
            buff.Append(' ');
        }
      }
      buff.Append(']');
      return buff.ToString();
    }

    private int DataIndex(int r, int c)
    {         
      // Column c starts after the 1 + 2 + ... + c elements of the earlier columns, which is
      // c*(c+1)/2 elements. For example, (1,2) gives 3 + 1 = 4, the index of a12.
      return c*(c+1)/2+r;          
    }

    private int CalculateSize(int l)
    {
      // A triangular matrix of order n holds l = n*(n+1)/2 elements, so 2*l = n*(n+1). The floor
      // of the square root of 2*l is the only candidate for n. For l = 6, 2*l = 12, the floor of
      // the square root of 12 is 3, and 3*4 = 12. For l = 5, 3*4 is not 10. For l = 0 the result
      // is order 0.
      int size = 2*l;
      int order = (int) Math.Floor(Math.Sqrt(size));
      if  ( order*(order+1)
          ==
          size ) // vector length must be # in arithmetic series of order
        return order;
      else
        return -1;
    }

    #endregion Implementation

    #region Implementation of Operators 

    // We define the operators as static functions so that they can
    // be used when this class is a generic type. Many generic
    // algorithms are defined as taking a type that has the arithmetic
    // operators defined.

    /// <summary>
    /// Negative of the given matrix.
    /// </summary>
    /// <param name="A">Matrix to negate.</param>
    /// <returns>The negative of the given matrix.</returns>
    /// <remarks>
    /// This function makes a call to the arithmetic operator
    /// on the internal vector of data.
    /// </remarks>
    public static FloatUpperTriMatrix Negate(FloatUpperTriMatrix A)
    {
      return -A;
    }

    /// <summary>
    /// Matrix addition.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A + B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix Add(FloatUpperTriMatrix A,
      FloatUpperTriMatrix B)
    {
      return A + B;
    }

    /// <summary>
    /// Scalar addition.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A + s</returns>
    public static FloatUpperTriMatrix Add(FloatUpperTriMatrix A, float s)
    {
      return A + s;
    }
    
    /// <summary>
    /// Scalar addition.
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s + A</returns>
    public static FloatUpperTriMatrix Add(float s, FloatUpperTriMatrix A)
    {
      return A + s;
    }

    /// <summary>
    /// Matrix subtraction.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A - B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix Subtract(FloatUpperTriMatrix A,
      FloatUpperTriMatrix B)
    {
      return A - B;
    }

    /// <summary>
    /// Scalar subtraction.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A - s</returns>
    public static FloatUpperTriMatrix Subtract(FloatUpperTriMatrix A, float s)
    {
      return A - s;
    }
    
    /// <summary>
    /// Scalar subtraction.
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s - A</returns>
    public static FloatUpperTriMatrix Subtract(float s, FloatUpperTriMatrix A)
    {
      return s - A;
    }

    /// <summary>
    /// Element-wise matrix multiplication.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A * B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix Multiply(FloatUpperTriMatrix A,
      FloatUpperTriMatrix B)
    {
      return A * B;
    }

    /// <summary>
    /// Matrix-scalar multiplication.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A * s</returns>
    public static FloatUpperTriMatrix Multiply(FloatUpperTriMatrix A, float s)
    {
      return s * A;
    }
    
    /// <summary>
    /// Matrix-scalar multiplication.
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s * A</returns>
    public static FloatUpperTriMatrix Multiply(float s, FloatUpperTriMatrix A)
    {
      return s * A;
    }

    /// <summary>
    /// Element-wise Matrix division.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A / B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix Divide(FloatUpperTriMatrix A,
      FloatUpperTriMatrix B)
    {
      return A / B;
    }

    /// <summary>
    /// Matrix divided by a scalar.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="s">Scalar on RHS of op.</param>
    public static FloatUpperTriMatrix Divide(FloatUpperTriMatrix A, float s)
    {
      return A / s;
    }   
    
    /// <summary>
    /// Scalar divided by a matrix.
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    public static FloatUpperTriMatrix Divide(float s, FloatUpperTriMatrix A)
    {
      return s / A;
    }

    /// <summary>
    /// Element-wise matrix equality.
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="B">Matrix on RHS of op</param>
    /// <returns><code>true</code> if all corresponding matrix elements are
    /// equal, <code>false</code> otherwise.
    /// </returns>
    public static bool operator ==(FloatUpperTriMatrix A, FloatUpperTriMatrix B)
    {
      // The cast to object avoids calling this operator again. Two nulls are equal, and null is
      // never equal to a non-null matrix.
      if ((object) A == null)
        return (((object) B) == null);
      return A.Equals(B);
    }

    /// <summary>
    /// Element-wise matrix inequality.
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="B">Matrix on RHS of op</param>
    /// <returns><code>true</code> if all corresponding matrix elements are
    /// not equal, <code>false</code> otherwise.
    /// </returns>
    public static bool operator !=(FloatUpperTriMatrix A, FloatUpperTriMatrix B)
    {
      return !(A == B);
    }

    /// <summary>
    /// Positive of a matrix
    /// </summary>
    /// <param name="A">Matrix to operate on</param>
    /// <returns>+(A)</returns>
    public static FloatUpperTriMatrix operator + (FloatUpperTriMatrix A)
    {
      // This returns the same instance, not a copy.
      return A;
    }

    /// <summary>
    /// Negative of a matrix.
    /// </summary>
    /// <param name="A">Matrix to operate on</param>
    /// <returns>-A</returns>
    public static FloatUpperTriMatrix operator - (FloatUpperTriMatrix A)
    {
      // Every operator builds its result with the unchecked constructor, because the result vector
      // has the same length as the operand.
      return new FloatUpperTriMatrix( -A.dataVector_, A.order_, false);
    }
    
    /// <summary>
    ///  Matrix Addition.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A + B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix operator + (FloatUpperTriMatrix A, 
      FloatUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException( 
          "Adding upper triangular matrices", A.order_, B.order_ );
    
      return new FloatUpperTriMatrix( A.dataVector_ + B.dataVector_, A.order_, 
        false);
    }

    /// <summary>
    ///  Addition (scalar on RHS)
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="s">Scalar on RHS of op</param>
    /// <returns>A + s</returns>
    public static FloatUpperTriMatrix operator + (FloatUpperTriMatrix A, float s)
    {
      // The scalar is added only to the stored elements. Elements below the diagonal stay zero, so
      // the result is not A plus s times a matrix of ones.
      return new FloatUpperTriMatrix( A.dataVector_ + s, A.order_, false);
    }

    /// <summary>
    /// Addition (scalar on LHS)
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s + A</returns>
    public static FloatUpperTriMatrix operator + (float s, FloatUpperTriMatrix A)
    {
      return A + s;
    }

    /// <summary>
    /// Matrix subtraction.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A - B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix operator - (FloatUpperTriMatrix A, 
      FloatUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException( 
          "Subtracting upper triangular matrices", A.order_, B.order_ );
    
      return new FloatUpperTriMatrix( A.dataVector_ - B.dataVector_,A.order_ , 
        false);
    }

    /// <summary>
    ///  Subtraction (scalar on RHS)
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A - s</returns>
    public static FloatUpperTriMatrix operator - (FloatUpperTriMatrix A, float s)
    {
      return new FloatUpperTriMatrix( A.dataVector_ - s, A.order_, false);
    }

    /// <summary>
    /// Subtraction (scalar on LHS)
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s - A</returns>
    public static FloatUpperTriMatrix operator - (float s, FloatUpperTriMatrix A)
    {
      // Only the stored elements become s - a. The region below the diagonal still reads as zero.
      return new FloatUpperTriMatrix( s - A.dataVector_, A.order_, false);
    }

    /// <summary>
    /// Element-wise matrix multiplication.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A * B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix operator * (FloatUpperTriMatrix A, 
      FloatUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException( 
          "Multiplying upper triangular matrices", A.order_, B.order_ );
    
      // This is an element-by-element product of the stored triangles, not the matrix product.
      return new FloatUpperTriMatrix( A.dataVector_ * B.dataVector_, A.order_, 
        false);
    }
    
    /// <summary>
    /// Multiplication (scalar on RHS)
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A * s</returns>
    public static FloatUpperTriMatrix operator * (FloatUpperTriMatrix A, float s)
    {
      return new FloatUpperTriMatrix( A.dataVector_ * s, A.order_, false);
    }

    /// <summary>
    /// Multiplication (scalar on LHS)
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s * A</returns>
    public static FloatUpperTriMatrix operator * (float s, FloatUpperTriMatrix A)
    {
      return A * s;
    }

    /// <summary>
    /// Element-wise matrix division.
    /// </summary>
    /// <param name="A">Matrix on LHS of op.</param>
    /// <param name="B">Matrix on RHS of op.</param>
    /// <returns>A / B</returns>
    /// <exception cref="MismatchedSizeException">When matrices are
    /// of different sizes.</exception>
    public static FloatUpperTriMatrix operator / (FloatUpperTriMatrix A, 
      FloatUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException( 
          "Dividing upper triangular matrices", A.order_, B.order_ );
    
      return new FloatUpperTriMatrix( A.dataVector_ / B.dataVector_, A.order_, 
        false);
    }

    /// <summary>
    /// Division (scalar on RHS)
    /// </summary>
    /// <param name="A">Matrix on LHS of op</param>
    /// <param name="s">Scalar on RHS of op.</param>
    /// <returns>A / s</returns>
    public static FloatUpperTriMatrix operator / (FloatUpperTriMatrix A, float s)
    {
      return new FloatUpperTriMatrix( A.dataVector_ / s, A.order_, false);
    }

    /// <summary>
    /// Division (scalar on LHS)
    /// </summary>
    /// <param name="s">Scalar on LHS of op.</param>
    /// <param name="A">Matrix on RHS of op.</param>
    /// <returns>s / A</returns>
    public static FloatUpperTriMatrix operator / (float s, FloatUpperTriMatrix A)
    {
      // Each stored element a becomes s / a, so the result depends on every stored element,
      // including any zero ones. Elements below the diagonal are left as zero.
      return new FloatUpperTriMatrix( s / A.dataVector_, A.order_, false);
    }

    #endregion Implementation of Operators

    private static LicenseChecker license = new LicenseChecker();
  }
  #endregion Methods and Properties

  #region License Checker
  internal class LicenseChecker
  {
    static DateTime expiration;
    static TimeSpan eval;
    static TimeSpan warning;
    static string caption;
    static string product;
    
    static TimeSpan difference; 
    static string message;
    static StringBuilder buffer = new StringBuilder();
    static bool beenHere = false;
    public LicenseChecker()
    {
      if ( !beenHere )
      {
        // Once per process: read the install stamp, and warn near the end of the evaluation.
        beenHere = true;
        product = "Matrix";
        caption = product + " evaluation";
        eval = TimeSpan.FromDays( 30 );
        warning = TimeSpan.FromDays( 7 );

        // Register (001) stores DateTime.Now.Ticks / 10000 * 1969 as "Install" under
        // HKLM\Software\CenterSpace Software\<product>. No stamp leaves expiration at MinValue.
        expiration = DateTime.MinValue;
        Microsoft.Win32.RegistryKey key =
          Microsoft.Win32.Registry.LocalMachine.OpenSubKey( @"Software\CenterSpace Software\" + product );
        object stamp = key == null ? null : key.GetValue( "Install" );
        if ( stamp != null )
          expiration = new DateTime( Convert.ToInt64( stamp ) / 1969 * 10000 ) + eval;

        difference = expiration - DateTime.Now;
        if ( difference > TimeSpan.Zero && difference <= warning )
        {
          buffer.Length = 0;
          buffer.AppendFormat( "The {0}-day evaluation of {1} ends in {2} day(s), on {3:yyyy-MM-dd HH:mm}.",
            eval.Days, product, Math.Ceiling( difference.TotalDays ), expiration );
          message = buffer.ToString();
          Console.Error.WriteLine( caption + ": " + message );
        }
      }

      // Every class that loads is refused once there is no stamp or the evaluation is over.
      difference = expiration - DateTime.Now;
      if ( difference <= TimeSpan.Zero )
      {
        buffer.Length = 0;
        if ( expiration == DateTime.MinValue )
          buffer.AppendFormat( "{0} is not registered on this machine: no install stamp was found. "
            + "Run Register {0} as part of the installation.", product );
        else
          buffer.AppendFormat( "The {0}-day evaluation of {1} ended on {2:yyyy-MM-dd HH:mm}.",
            eval.Days, product, expiration );
        message = buffer.ToString();
        throw new NMathException( message );
      }
    }
  }
  #endregion License Checker
}
