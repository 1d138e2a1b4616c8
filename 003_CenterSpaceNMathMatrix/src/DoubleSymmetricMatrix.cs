using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
/// <summary>
/// Provides encapsulation of 1-dimensional packed square storage scheme for double-precision 
/// symmetric matrices.
/// </summary>
/// <remarks>
/// <para>
/// Corresponds to scheme L of the BLAS standard. The submatrix stored, L, is the lower 
/// triangular part of matrix A,</para>
/// <para>
/// <i>a<sub>ij</sub></i> = <i>a<sub>ji</sub></i> = <i>l<sub>ij</sub></i>.</para>
/// <para>
/// The storage order is,</para>
/// <para>
/// <i>L</i> = (<i>l<sub>11</sub></i>, <i>l<sub>21</sub></i>, <i>l<sub>22</sub></i>, <i>l<sub>31</sub></i>, <i>l<sub>32</sub></i>, <i>l<sub>33</sub></i>, . . .).
/// </para>
/// <para>
/// This scheme requires less storage than full-array storage, but slightly more storage than the 
/// BLAS upper storage scheme. This scheme, however, preferable to the BLAS upper storage scheme 
/// if one will be regularly working with the leading submatrices of the symmetric matrix.
/// </para>
/// <para>
/// To use this class you will need to add a reference to the NMathMatrix.NET.dll.
/// </para>
/// </remarks>
[Serializable]
public class DoubleSymmetricMatrix: ICloneable, ISerializable
{
	/// <summary>
	/// The serialization key names are a stored format. Renaming either one breaks reading data
	/// that was written earlier.
	/// </summary>
	private const string DataName = "Data";
	private const string OrderName = "Order";

	/// <summary>
	/// The order n fixes the packed length at n(n+1)/2. Every constructor and Resize keeps the
	/// storage at least that long.
	/// </summary>
	private int order_;
   /// <summary>
   /// Only the upper triangle is held, column by column. The element (r,c) and its mirror (c,r)
   /// share one slot, so writing either one changes both.
   /// </summary>
   private DoubleVector dataVector_;

	/// <overloads>
	/// <para>
	/// These constructors create symmetric matrices using a 1-dimensional 
	/// packed scheme.
	/// </para>
	/// </overloads>
   /// <summary>
   /// Constructs a double precision symmetric matrix of a specified order.  
	/// </summary>
   /// <param name="order">
	/// The order of the symmetric matrix.
	/// </param>
	/// <remarks>
	/// <para>
	/// This constructor creates a new order x order symmetric matrix, allocating storage for
	/// the matrix.
	/// </para>
	/// <para>
	/// The elements of the matrix are not initialized. They contain whatever 
	/// values happened to be in the memory used for the matrix. </para>
	/// </remarks>
	/// <example>
	/// <para>This example shows how to create a symmetric matrix of a specified order.
	/// </para>
	/// <code lang="CS">
	/// int order = 5;
	/// DoubleSymmetricMatrix A = new DoubleSymmetricMatrix( order );
	/// </code>
	/// </example> 
   public DoubleSymmetricMatrix( int order )
   {                           
		order_ = order;
      // Length is n(n+1)/2. For example, order 5 gives 15 slots and order 0 gives an empty vector.
      dataVector_ = new DoubleVector( order_ * (order_+1) / 2 );
   }

	/// <summary>
	/// Constructs a DoubleSymmetricMatrix from a supplied one-dimensional
	/// packed storage vector. 
	/// </summary>
	/// <param name="data">
	/// A vector containing matrix's packed data.
	/// </param>
	/// <remarks>
	/// <para>
	/// This constructor takes a packed vector of length n x (n+1) / 2, and makes it into an 
	/// n x n DoubleSymmetricMatrix with shallow copy semantics, creating an DoubleSymmetricMatrix with 
	/// its internal DataVector initialized to refer to the supplied data.
	/// </para>
	/// <para>
	/// If the length of the supplied vector is not compatible with
	/// a packed scheme, a MatrixNotSquareException will be thrown.
	/// </para>
	/// <para>
	/// This constructor is useful in conjunction with the 
	/// <b>GetDataVector</b> method of the DoubleMatrix class.
	/// </para>
	/// </remarks> 
	/// <example>
	/// <para>This example shows how to create a symmetric matrix from a supplied vector.
	/// </para>
	/// <code lang="CS">
	/// DoubleVector v = new DoubleVector( 1, 2, 3, 4, 5, 6 );
	/// DoubleSymmetricMatrix A = new DoubleSymmetricMatrix( v );
	/// </code>
	/// </example> 
	/// <exception cref="MatrixNotSquareException">
	/// The length supplied vector is not compatible with a packed scheme
	/// </exception>      
   public DoubleSymmetricMatrix( DoubleVector data )
   {
      // Ensure the vector can be made into a square matrix 
		order_ = CalculateSize( data.Length );

      // CalculateSize returns -1 when the length is not a triangular number. For example, 6 is
      // accepted as order 3 but 5 is rejected.
      if ( order_ == -1 )
      {         
         string exceptMesg = String.Format(
           "Vector of length {0} cannot be made into a square symmetric matrix.",
            data.Length, order_ );

         throw new MatrixNotSquareException( exceptMesg );
      }

		// The vector is stored by reference, not copied, so later changes through the caller's
		// vector show up in this matrix.
		dataVector_ = data;
   }
	
	/// <summary>
	/// Constructs a DoubleSymmetricMatrix from a supplied one-dimensional packed 
	/// storage vector. 
	/// </summary>
	/// <param name="data">
	/// A vector containing matrix's packed data.
	/// </param>
	/// <param name="order">
	/// The symmetric matrix's order.
	/// </param>
	/// <remarks>
	/// <para>
	/// This constructor takes a packed vector of length n x (n+1) / 2, and makes it into an
	/// n x n symmetric matrix with shallow copy semantics, creating an DoubleSymmetricMatrix with
	/// its internal DataVector initialized to refer to the supplied data.
	/// </para>
	/// <para>
	/// If the supplied vector is too short for a packed scheme of the given order,
	/// a MatrixNotSquareException will be thrown.
	/// </para>
	/// <para>
	/// This constructor is useful in conjunction with the
	/// <b>GetDataVector</b> method of the DoubleMatrix class, which   will return
	/// the correct order for the packed data when symmetric matrices are involved.
	/// </para>
	/// </remarks>
	/// <example>
	/// This example shows how to create a symmetric matrix from a supplied packed storage vector.
	/// <code lang="CS">
	/// int order = 4;
	/// DoubleVector v = new DoubleVector( 1, 2, 5, 3, 4, 7, 6, 8, 8, 9);
	/// DoubleSymmetricMatrix A = new DoubleSymmetricMatrix( v, order );
	/// </code>
	/// </example> 
	/// <exception cref="MatrixNotSquareException">
	/// The length of the supplied vector is not compatible with a packed scheme.
	/// </exception> 
   public DoubleSymmetricMatrix( DoubleVector data, int order  )
   {
      order_ = order;
		dataVector_ = data;

      // DataIndex(n-1,n-1)+1 equals n(n+1)/2. For order 4 that is 6+3+1 = 10. A longer vector is
      // accepted here, and only the first 10 slots are addressed.
      if ( dataVector_.Length < DataIndex( order_-1, order_-1 ) + 1 )
      {
         string mesg = String.Format(
            "Vector of length {0} cannot be made into a square {1}x{1} symmetric matrix.", 
            dataVector_.Length, order_ );

         throw new MatrixNotSquareException( mesg );
      }
   }

	// Used when we know dimensions are correct and want no check.
	internal DoubleSymmetricMatrix( DoubleVector data, int order, bool check )
	{
		// No length check runs. Callers must pass a vector of at least n(n+1)/2 elements for the
		// given order.
		dataVector_ = data;
		order_ = order;
	}

	/// <summary>
	/// Constructs a DoubleSymmetricMatrix from the upper triangular part
	/// of a matrix.
	/// </summary>
	/// <param name="A">
	/// The matrix from which to construct the DoubleSymmetricMatrix.
	/// </param>
	/// <remarks>
	/// In addition to the requirement that A be square,
	/// A must be symmetric for this constructor to work: specifically A[i,j] must equal
	/// A[j,i] for 0 <= i, j < n. No such check is done, so it is possible that
	/// an invalid DoubleSymmetricMatrix can be created.
	/// </remarks>
	public DoubleSymmetricMatrix( DoubleMatrix A ) 
	{
		if ( A.Rows != A.Cols ) 
			throw new MatrixNotSquareException( 
				"Non-square matrix cannot be made into a square triangular matrix." );
                                       
		// n(n-1)/2 + n equals n(n+1)/2. For a 3x3 input that is 3 + 3 = 6.
		dataVector_ = new DoubleVector( A.Rows * (A.Rows-1) / 2 + A.Cols );

		order_ = A.Rows;

		// The loop fills p in the same order DataIndex uses, which is the upper triangle column by
		// column. For a 3x3 input that order is (0,0),(0,1),(1,1),(0,2),(1,2),(2,2). Entries below
		// the diagonal of A are never read.
		int p = 0;
		for ( int j = 0; j < A.Cols; ++j )
		{
			for ( int i = 0; i <= j; ++i )
			   dataVector_[p++] = A[i,j];
		}
	}

	/// <summary>  
	/// Constructs a DoubleSymmetricMatrix from serialized data.
	/// </summary>
	/// <param name="si">
	/// The object containing the data to deserialize.
	/// </param>
	/// <param name="ctx">
	/// The source for this deserialization.
	/// </param>
	/// <remarks>
	/// CLI serialization constructor for <see cref="DoubleSymmetricMatrix"/>. Not intended
	/// for direct use.
	/// </remarks>
	/// <exception cref="MatrixNotSquareException">
	/// The length of the supplied vector is not compatible with a packed scheme with with the
	/// supplied order.
	/// </exception> 
	public DoubleSymmetricMatrix( SerializationInfo si, StreamingContext ctx )
	{
		// The order must be read before the vector, because the length check below depends on it.
		order_ = (int)si.GetValue( OrderName, typeof(int) );
      dataVector_ = new DoubleVector( si, ctx );

      // Like the public order constructor, this check demands a minimum length, because
      // GetObjectData writes the whole vector, which may be longer than the order needs.
      if ( dataVector_.Length < DataIndex( order_-1, order_-1 ) + 1 )
      {
         string mesg = String.Format(
            "Vector of length {0} cannot be made into a {1}x{1} symmetrical matrix.", 
            dataVector_.Length, order_ );

         throw new MatrixNotSquareException( mesg );
      }
	}

	/// <summary>
	/// Gets the number of rows in the symmetric matrix.
	/// </summary>
	public int Rows
	{
		get
		{
			return order_;
		}
	}
 	
	/// <summary>
	/// Gets the number of columns in the symmetric matrix.
	/// </summary>
	public int Cols
	{
		get
		{
			return order_;
		}
	}
 
	/// <summary>
	/// Gets the order of the symmetric matrix.
	/// </summary>
	public int Order
	{
		get
		{
			return order_;
		}
	}
 
	/// <summary>
	/// Direct access to the internal data storage of the symmetric matrix.
	/// </summary>
	/// <value> The symmetric matrix's packed storage vector.</value>
	/// <remarks>
	/// <para>
	/// Allows clients to use this class as a building block for more complex
	/// structures.  This vector is packed in the order described in the topic 
	/// <see href="hidc_nmmconcept_densecomputationalmodel_backsymmatpacked.htm">
	/// "2-Dimensional Matrices: Packed Storage Schemes for Symmetric Matrices "</see>. </para> 
	/// </remarks>
	/// <example> This example constructs two distinct symmetric matrices that share 
	/// the same underlying data.
	/// <code lang="CS">
	/// DoubleSymmetricMatrix m = new DoubleSymmetricMatrix( 10 );
	/// DoubleSymmetricMatrix m2 = new DoubleSymmetricMatrix ( m.DataVector );
	/// </code>
	/// </example> 
	public DoubleVector DataVector
	{
		get
		{
			// The live storage is returned, so writing through it changes this matrix and any
			// other matrix sharing the vector.
			return dataVector_;
		}
		set
		{
			// The setter checks nothing. The caller must supply at least Order*(Order+1)/2
			// elements.
			dataVector_ = value;
		}
	}
 
	/// <summary>
	/// Gets the elements of the symmetric matrix.
	/// </summary>
	/// <value> A double-precision floating point value.</value>
	/// <param name="row">The row containing the element.  Supports zero based indexing.
	/// </param>
	/// <param name="col">The column containing the element. Supports zero based indexing.
	/// </param>
	/// <remarks>
	/// Allows selection and extraction of individual elements of the symmetric matrix.
	/// </remarks>
	/// <exception cref="System.IndexOutOfRangeException">
	/// If <c>row</c> or <c>col</c> is out of bounds.
	/// </exception>
	public double this[int row, int col]
	{
		get
		{
			// Only the upper bound is tested here. A row or column at or beyond Order throws, even
			// when the swapped pair would fit.
			if ( row >= order_ || col >= order_ ) 
			{
				string mesg = String.Format( "({0},{1}) is out of bounds.", row, col );
				throw new IndexOutOfRangeException( mesg );
			}

			return dataVector_[DataIndex( row, col )];
		}

		set
		{
			if ( row >= order_ || col >= order_ ) 
			{
				string mesg = String.Format( "({0},{1}) is out of bounds.", row, col );
				throw new IndexOutOfRangeException( mesg );
			}

			// Because (row,col) and (col,row) map to one slot, setting m[2,0] also changes m[0,2].
			dataVector_[DataIndex( row, col )] = value;
		}
	}

   private DoubleVector Row( int i )
   {
      // The full row is rebuilt from the packed storage through the indexer, so all n entries are
      // filled, including those below the diagonal.
      DoubleVector row = new DoubleVector( order_ );
      for ( int j = 0; j < order_; ++j )
         row[j] = this[i,j];

      return row;
   }

   private DoubleVector Col( int j )
   {
      // By symmetry, column j equals row j, so no separate gathering is needed.
      return Row( j );
   }

	/// <summary>
	/// Creates a deep copy of the symmetric matrix.
	/// </summary>
	/// <returns>
	/// A new, distinct symmetric matrix.
	/// </returns>
	/// <remarks>
	/// The clone will have it's own internal data storage and, importantly, deep
	/// copies (clones) the symmetric matrix's data storage vector as well. The matrix has
	/// the same values as the original.
	/// </remarks>
   public object Clone()
   {
      // The vector is deep-copied first. Passing false skips the length check, which cannot fail
      // for an exact copy of valid storage.
      return new DoubleSymmetricMatrix(
		   (DoubleVector)dataVector_.Clone(), order_, false );
   }

	/// <summary>Modifies the data storage to be a deep copy.</summary>
	/// <remarks>
	/// <para>
	/// Any matrices that previously shared data storage will no longer
	/// do so. Instead they will have deep copies of the data storage.
	/// </para>
	/// </remarks>
   public void DeepenThisCopy()
   {
      // After this call, matrices that shared the old vector keep it, and this matrix alone holds
      // the new copy.
      dataVector_ = (DoubleVector)dataVector_.Clone();
   }

	/// <summary>
	/// Creates a shallow copy of the symmetric matrix. 
	/// </summary>
	/// <returns>
	/// A new, distinct symmetric matrix.
	/// </returns>
	/// <remarks>
	/// <para>The copy shares (shallow copy) the data storage vector of
	/// this symmetric matrix.
	/// </para>
	/// </remarks>
   public DoubleSymmetricMatrix ShallowCopy()
   {
		// The same vector instance is reused, so element writes on either matrix are seen by both.
		return new DoubleSymmetricMatrix( dataVector_, order_, false );
   }

   public void Resize( int order )
   {
		order_ = order;
      // Columns are packed one after another, so the first k(k+1)/2 slots always hold exactly the
      // leading k x k block. Growing from order 3 to 4 appends slots 6 through 9 for column 3.
      dataVector_.Resize( DataIndex( order_-1, order_-1 ) + 1 );
   }

   /// <summary>
	/// Returns a square submatrix of the symmetric matrix.
	/// </summary>
	/// <param name="k">
	/// The length of the square submatrix
	/// </param>
	/// <returns>
	///  The leading k by k submatrix of this symmetric matrix.
	/// </returns>
	/// <remarks>
	/// A leading submatrix is a square submatrix of a square matrix: L(k,k) = A(1:k,1:k).
	/// </remarks>
	/// <exception cref="System.IndexOutOfRangeException">
	/// If <c>k</c> is greater than the order of the symmetric matrix.
	/// </exception>
	public DoubleSymmetricMatrix LeadingSubmatrix( int k )
	{
		// Only k greater than the order is rejected here.
		if ( k > order_ ) 
		{
			string mesg = String.Format( 
				"Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", 
				k, order_ );

			throw new IndexOutOfRangeException( mesg );
		}

		// Column packing puts the leading block first, so the submatrix is slots 0 through
		// DataIndex(k-1,k-1). For k = 2 that is slots 0 through 2. The length check is skipped
		// because the slice size matches k exactly.
		return new DoubleSymmetricMatrix( 
			dataVector_[new Range( 0, DataIndex( k-1, k-1 ))], k, false );
	}

	/// <summary>
	///  The string representation of the symmetric matrix.
	/// </summary>
	/// <returns>
	/// A string representation of the symmetric matrix.
	/// </returns>
	/// <remarks>
	/// The string begins with the dimensions, the entries in each row are delimited
	/// by a space, and rows are separated by an additional space.
	/// </remarks>
	/// <example>
	/// <code lang="CS">
	/// DoubleSymmetricMatrix m = new DoubleSymmetricMatrix( 3 );
	/// double repeater = 0;
	/// 
	/// for(int i = 0; i < m.Rows; ++i)
	/// {
	///		for(int j = 0; j < m.Cols; ++j)
	///		{
	///		    m[i,j] = repeater;
	///		    repeater += 1.0;
	///		}
	///	}	
	/// Console.WriteLine(m);
	/// 
	/// //Output:
	/// //3x3 [ 0 3 6  3 4 7  6 7 8 ]
	/// </code>	 
	/// </example>
   public override string ToString()
   {
      // With no format string, each element uses the default double formatting.
      return FormatMatrix( false, null );
   }

	/// <summary>
	/// Returns a custom string representation of the symmetric matrix.
	/// </summary>
	/// <param name="formatString">
	/// A numeric format string.
	/// </param>
	/// <returns>
	/// A string representation of the symmetric matrix.
	/// </returns>
	/// <remarks>
	/// <para>
	/// The string begins with the dimensions, the entries in each row are delimited
	/// by a space, and rows are separated by an additional space. The <c>formatString</c>
	/// specifies how each element is to be formatted.
	/// </para>
	/// </remarks>
	/// <example>
	/// <code lang="CS">
	/// Console.WriteLine(Math.PI + "  " + Math.E);
	/// DoubleSymmetricMatrix m = new DoubleSymmetricMatrix( 3 );
	/// m[0,0] = Math.PI;
	/// m[0,1] = Math.PI;
	/// m[0,2] = Math.PI;
	/// m[1,0] = Math.PI;
	/// m[1,1] = Math.PI;
	/// m[1,2] = Math.PI;
	/// m[2,0] = Math.PI;
	/// m[2,1] = Math.PI;
	/// m[2,2] = Math.PI;
	/// Console.WriteLine( m.ToString("F3") );
	/// 
	/// // Output:
	/// // 3.14159265358979  2.71828182845905
	/// // 3x3 [ 3.142 3.142 3.142  3.142 3.142 3.142  3.142 3.142 3.142 ]
	/// </code>	 
	/// </example>
   public string ToString( string formatString )
   {
      return FormatMatrix( true, formatString );
   }
 
	/// <summary>
	/// Compares the symmetric matrix to another matrix.
	/// </summary>
	/// <param name="o"> The DoubleSymmetricMatrix to compare with.</param>
	/// <returns> True if the matrices are equal, false otherwise.</returns>
	/// <remarks>
	/// <para>Two DoubleSymmetricMatrix objects are equal if they are the same size and
	/// have the same values at the same index, that is: for all i and j, A[i,j] = B[i,j].
	/// </para>
	/// </remarks>
   public override bool Equals( object o )
   {
      // An exact type match is required, so an instance of a derived type never equals a base
      // instance.
      if ( o==null || o.GetType()!=this.GetType())
         return false;

      DoubleSymmetricMatrix s = (DoubleSymmetricMatrix)o;

      // Matrices of different order are never equal, even if their storage happens to compare
      // equal.
      if ( s.order_ != order_ ) 
			return false;
      
		// Equality is decided by the storage vectors, so a vector longer than n(n+1)/2 contributes
		// its extra slots to the comparison.
		return dataVector_.Equals( s.DataVector );
   }

	/// <summary>
	/// Returns a hash code for the matrix.
	/// </summary>
	/// <returns>
	/// A hash code value based on the data stored in the matrix.
	/// </returns>
	/// <remarks>
	/// <para>
	/// Useful for hash tables, etc. The hash code combines the hash code of the
	/// data storage vector with the order of the matrix.
	/// </para>
	/// </remarks>
   public override int GetHashCode()
   {
      int hash = dataVector_.GetHashCode();
		// The order is mixed into the hash, so equal data at different orders tends to hash
		// differently. Equal matrices always produce equal hashes.
		hash ^= order_;
      return hash;
   }
	
	/// <summary>  
	/// Serializes the sympmetric matrix.
	/// </summary>
	/// <param name="si">
	/// The object to populate with data.
	/// </param>
	/// <param name="ctx">
	/// The destination for this serialization.
	/// </param>
   /// <remarks>
   /// Used for native serialization only.
   /// </remarks>
	public void GetObjectData( SerializationInfo si, StreamingContext ctx )
	{
		// The order is written under its own key. The vector writes its own entries, which the
		// deserializing constructor reads back through the DoubleVector constructor.
		si.AddValue( OrderName, order_, order_.GetType() );
		
		dataVector_.GetObjectData( si, ctx );
	}

	private string FormatMatrix( bool useFormatString, string formatString )
	{
		StringBuilder sb = new StringBuilder();

		// The output opens with the dimensions, for example "3x3 [ ".
		string str = String.Format( "{0}x{1} [ ", order_, order_ );

		sb.Append( str );

		for ( int i = 0; i < order_; ++i )
		{
			for ( int j = 0; j < order_; ++j )
			{
				if ( useFormatString )
					sb.Append( dataVector_[DataIndex(i,j)].ToString(formatString) );
				else
					sb.Append( dataVector_[DataIndex(i,j)] );

				sb.Append( ' ' );
				// An extra space is added after each row except the last, which separates rows.
				// For a 2x2 matrix the output is "2x2 [ a b  b c ]".
				if ( j == order_-1 && i < order_-1 )
					sb.Append( ' ' );
			} 
		} 

		sb.Append( ']' );

		return sb.ToString();
	}

	// Cast (r,c) into the appropriate index of the packed data vector.
	private int DataIndex( int r, int c )                    
	{
		// For r <= c the slot is c(c+1)/2 + r. For example, (1,2) maps to 3+1 = 4 and (2,2) maps
		// to 5. When r > c the indices are swapped, so (2,1) also maps to 4. DataIndex(-1,-1)
		// gives -1, which makes "+1" lengths come out as 0 for order 0.
		if ( r <= c )
			return c * (c + 1) / 2 + r;
		else
			return DataIndex( c, r );
	}

	// Is there an integer N such that N(N+1) = 2 * l? If so, return N.
	// N(N+1) = 2 * l  -->  N*N + N - 2 * l = 0
	private int CalculateSize( int l )
	{
		// The input is doubled so the test is an integer comparison, root*(root+1) == 2l. For l =
		// 10, ll is 20, root is 4, and 4*5 = 20, so the order is 4. For l = 0 the result is 0.
		int       ll   = 2 * l;
		int       root = (int)Math.Floor( Math.Sqrt( ll ) );

		// Flooring the square root gives the only candidate N, because N^2 <= N(N+1) < (N+1)^2.
		if( root * (root+1) == ll )
			return root;
		else
			return -1;
	}


   //--------- "Apply" member functions. Used to apply NMath.Core.NMathFunctions to matrices. ----//

	public DoubleSymmetricMatrix Apply( NMathFunctions.DoubleUnaryFunction function )
	{
		// This overload and the next three build a new storage vector, so the result does not
		// share data with this matrix.
		return new DoubleSymmetricMatrix( dataVector_.Apply( function ), order_ );
	}

	public DoubleSymmetricMatrix Apply( NMathFunctions.DoubleIntFunction function, int x )
	{
		return new DoubleSymmetricMatrix( dataVector_.Apply( function, x ), order_ );
	}

	public DoubleSymmetricMatrix Apply( NMathFunctions.DoubleBinaryFunction function, double x )
	{
		return new DoubleSymmetricMatrix( dataVector_.Apply( function, x ), order_ );
	}

	public DoubleSymmetricMatrix Apply( NMathFunctions.DoubleBinaryFunction function, DoubleSymmetricMatrix B )
	{
		// Only the orders are compared. The two storage vectors are then combined slot by slot.
		if ( order_ != B.Order ) throw new MismatchedSizeException( 
			"Applying binary function", order_, B.Order );

		return new DoubleSymmetricMatrix( dataVector_.Apply( function, B.DataVector ), order_ );
	}

   /// <summary>
   /// The function receives each full row, rebuilt with its entries below the diagonal. It produces
   /// one value per row, giving a vector of length Order.
   /// </summary>
   public DoubleVector Apply( NMathFunctions.DoubleVectorDoubleFunction function )
	{
      DoubleVector vec = new DoubleVector( order_ );
      for ( int i = 0; i < order_; ++i )
         vec[i] = function.Invoke( Row(i) );
      return vec;
	}

	public void Transform( NMathFunctions.DoubleUnaryFunction function )
	{
		// The Transform overloads change the storage in place, so every matrix sharing this vector
		// sees the result.
		dataVector_.Transform( function ); 
	}

	public void Transform( NMathFunctions.DoubleIntFunction function, int x )
	{
		dataVector_.Transform( function, x ); 
	}

	public void Transform( NMathFunctions.DoubleBinaryFunction function, double x )
	{
		dataVector_.Transform( function, x ); 
	}

	public void Transform( NMathFunctions.DoubleBinaryFunction function, DoubleSymmetricMatrix B )
	{
		// The orders must match before the in-place element-wise combination runs.
		if ( order_ != B.Order ) throw new MismatchedSizeException( 
			"Apply binary function", order_, B.Order );

		dataVector_.Transform( function, B.DataVector ); 
	}


	//--------- End "Apply" functions. ----------------------//
       

	/// <summary> 
	/// Returns the DoubleSymmetricMatrix transpose. 
	/// </summary> 
	/// <returns> 
	/// The symmetric matrix. 
	/// </returns> 
	public DoubleSymmetricMatrix Transpose()
   {
      // The same instance is returned, not a copy, so writes to the result change this matrix.
      return this;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the negative of this one.
	/// </summary>
	/// <param name="A"> The DoubleSymmetricMatrix to negate.</param>
	/// <returns> The negation operation as an expression.</returns>
	/// <remarks>
	/// Each element of the new DoubleSymmetricMatrix is the negative of the corresponding
	/// element in this DoubleSymmetricMatrix.
	/// </remarks>
   public static DoubleSymmetricMatrix Negate( DoubleSymmetricMatrix A )
   {
      // This delegates to unary minus, which returns a new matrix with new storage.
      return -A;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the sum of two DoubleSymmetricMatrix objects. 
	/// </summary>
	/// <param name="A"> The first symmetric matrix summand.</param>
	/// <param name="B"> The second symmetric matrix summand.</param>
	/// <returns> The sum operation as an expression.</returns>
	/// <remarks>
	/// <para>
	/// The two symmetric matrices must be the same size ( n x n ). This is a convenience
	/// function for the operator+ member function.
	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>  
   public static DoubleSymmetricMatrix Add( 
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
   {
      return A + B;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the sum of a DoubleSymmetricMatrix object and a
	///  double-precision number. 
	/// </summary>
	/// <param name="A"> The symmetric matrix summand.</param>
	/// <param name="s"> The scalar summand.</param>
	/// <returns> The sum operation as an expression.</returns>
	/// <remarks>
	/// Computes the sum of the symmetric matrix <c>A</c> and the scalar <c>s</c>, where <c>s</c>
	/// is added to each element in the symmetric matrix. This is a convenience function 
	/// for the operator+ member function.
	/// </remarks>
   public static DoubleSymmetricMatrix Add( DoubleSymmetricMatrix A, double s )
   {
      return A + s;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the sum of a double-precision number and a
	///  DoubleSymmetricMatrix object. 
	/// </summary>
	/// <param name="s"> The scalar summand.</param>
	/// <param name="A"> The symmetric matrix summand.</param>
	/// <returns> The sum operation as an expression.</returns>
	/// <remarks>
	/// Computes the sum of the scalar <c>s</c> and the symmetric matrix <c>A</c>,
	/// where <c>s</c> is added to each element in the symmetric matrix. This is
	/// a convenience function for the operator+ member function.
	/// </remarks>
   public static DoubleSymmetricMatrix Add( double s, DoubleSymmetricMatrix A )
   {
      return A + s;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the difference between two 
   ///  DoubleSymmetricMatrix objects. 
	/// </summary>
	/// <param name="A"> The symmetric matrix minuend.</param>
	/// <param name="B"> The symmetric matrix subtrahend.</param>
	/// <returns> The difference operation as an expression.</returns>
	/// <remarks>
	/// <para>The two symmetric matrices must be the same size ( n x n ). This is a convenience
	/// function for the operator- member function.
	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
   public static DoubleSymmetricMatrix Subtract( 
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
   {
      return A - B;
   }

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the difference of a DoubleSymmetricMatrix 
	///  object and a double-precision number. 
	/// </summary>
	/// <param name="A"> The symmetric matrix minuend.</param>
	/// <param name="s"> The scalar subtrahend.</param>
	/// <returns> The difference operation as an expression.</returns>
	/// <remarks>
	/// Computes the difference of the symmetric matrix <c>A</c> and the scalar <c>s</c>,
	/// where <c>s</c> is subtracted from each element in the symmetric matrix. This is a
	/// convenience function for the operator- member function.
	/// </remarks>
   public static DoubleSymmetricMatrix Subtract( DoubleSymmetricMatrix A, double s )
	{
		return A - s;
	}

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the difference of a double-precision 
	///  number minus a DoubleSymmetricMatrix object.  
	/// </summary>
	/// <param name="s"> The scalar minuend.</param>
	/// <param name="A"> The symmetric matrix subtrahend.</param>
	/// <returns> The difference operation as an expression.</returns>
	/// <remarks>
	/// <para>Computes the difference of the scalar <c>s</c> and the symmetric matrix <c>A</c>,
	/// where each element of <c>A</c> is subtracted from <c>s</c>. This is a convenience
	/// function for the operator- member function
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix Subtract( double s, DoubleSymmetricMatrix A )
	{
		return s - A;
	}

	/// <summary>
	/// Creates a new DoubleSymmetricMatrix that is the product of two DoubleSymmetricMatrix 
	/// objects.
	/// </summary>
	/// <param name="A"> The first symmetric matrix producing factor.</param>
	/// <param name="B">The second symmetric matrix producing factor.</param>
	/// <returns> The product operation as an expression.</returns>
	/// <remarks>
	///<para>
	/// The two symmetric matrices must be the same size ( n x n ). This is a convenience
	/// function for the operator* member function. The product is computed
	/// element-wise.
	///</para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
	public static DoubleSymmetricMatrix Multiply( 
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		return A * B;
	}

	/// <summary>
	///  Creates a new DoubleSymmetricMatrix that is the product of a DoubleSymmetricMatrix 
	///  object and a double-precision number. 
	/// </summary>
	/// <param name="A"> The symmetric matrix producing factor.</param>
	/// <param name="s"> The scalar producing factor.</param>
	/// <returns> The product operation as an expression.</returns>
	/// <remarks>
	/// Computes the product of the symmetric matrix <c>A</c> and the scalar <c>s</c>.
	/// Each element of <c>A</c> is multiplied by <c>s</c>. This is a convenience function for
	/// the operator* member function.
	/// </remarks>
   public static DoubleSymmetricMatrix Multiply( DoubleSymmetricMatrix A, double s )
   {
      return s * A;
   }

	/// <summary>
	/// Creates a new DoubleSymmetricMatrix that is the product of a  double-precision
	/// number and a DoubleSymmetricMatrix object.
	/// </summary>
	/// <param name="s"> The scalar producing factor.</param>
	/// <param name="A"> The symmetric matrix producing factor.</param>
	/// <returns> The product operation as an expression.</returns>
	/// <remarks>
	/// <para>Computes the product of the scalar <c>s</c> and the symmetric matrix <c>A</c>.
	/// Each element of <c>A</c> is multiplied by <c>s</c>.
	/// The order that scalars and symmetric matrices appear in the function call doesn't matter.
	/// This is a convenience function for the operator* member function
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix Multiply( double s, DoubleSymmetricMatrix A )
   {
      return s * A;
   }

	/// <summary>
	/// Creates a new DoubleSymmetricMatrix that is the quotient of 
	/// two DoubleSymmetricMatrix objects.
	/// </summary>
	/// <param name="A"> The symmetric matrix dividend.</param>
	/// <param name="B"> The symmetric matrix divisor.</param>
	/// <returns> The quotient operation as an expression.</returns>
	/// <remarks>
	/// <para>The two symmetric matrices must be the same size ( n x n ). This is a convenience
	/// function for the operator/ member function.
	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
	public static DoubleSymmetricMatrix Divide(
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		return A / B;
	}

	/// <summary>
	/// Creates a new DoubleSymmetricMatrix that is the quotient of a DoubleSymmetricMatrix 
	/// object divided by a double-precision number.
	/// </summary>
	/// <param name="A"> The symmetric matrix dividend.</param>
	/// <param name="s"> The scalar divisor.</param>
	/// <returns> The quotient operation as an expression.</returns>
	/// <remarks>
	/// Computes the <c>A</c> divided by the scalar <c>s</c>. Each element of <c>A</c> is divided
	/// by <c>s</c>. This is a convenience function for the operator/ member function.
	/// </remarks>
   public static DoubleSymmetricMatrix Divide( DoubleSymmetricMatrix A, double s )
   {
      return A / s;
   }

	/// <summary>
	/// Creates a new DoubleSymmetricMatrix that is the quotient of a 
	/// double-precision number divided by a DoubleSymmetricMatrix object.
	/// </summary>
	/// <param name="s"> The scalar dividend.</param>
	/// <param name="A"> The symmetric matrix divisor.</param>
	/// <returns> The quotient operation as an expression.</returns>
	/// <remarks>
	/// <para>Computes the scalar <c>s</c> divided by <c>A</c>. Each element of <c>A</c> forms
	/// the divisor for <c>s</c>. This is a convenience function for the operator/
	/// member function.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix Divide( double s, DoubleSymmetricMatrix A )
   {
      return s / A;
   }

	// Coersion Operator.
	/// <summary> 
	/// Converts a FloatSymmetricMatrix object to a DoubleSymmetricMatrix.
	/// </summary> 
	/// <param name="A"> The symmetric matrix to convert.</param> 
	/// <returns> The converted symmetric matrix.</returns> 
	/// <remarks> This conversion operator is used implicitly when working with heterogeneous
	/// expressions involving single- and double-precision symmetric matrix objects.
	/// </remarks>
	public static implicit operator DoubleSymmetricMatrix( FloatSymmetricMatrix A )
	{
		// The order is inferred from the converted vector's length. A source vector whose length
		// is not a triangular number throws MatrixNotSquareException.
		return new DoubleSymmetricMatrix( (DoubleVector)A.DataVector );
	}

	/// <summary>
	/// Unary plus operator overload.
	/// </summary>
	/// <param name="A"> The operand.</param>
	/// <returns> The summation operation as an expression</returns>
	/// <remarks>
	/// Occasionally called for the sake of notational aesthetics. The operand
	/// <c>A</c> itself is returned.
	/// </remarks>
   public static DoubleSymmetricMatrix operator +( DoubleSymmetricMatrix A )
   {
      // The operand itself is returned, so the result aliases A.
      return A;
   }

	/// <summary>
	/// Unary negation operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix to be negated.</param>
	/// <returns> The negation operation as an expression.</returns>
	/// <remarks>
	/// <para>The negation operation is implemented as an element-by-element negation.
	/// Each element of the resulting DoubleSymmetricMatrix is the negative
	/// of the corresponding element of <c>A</c></para>
	/// </remarks>
	public static DoubleSymmetricMatrix operator -( DoubleSymmetricMatrix A )
	{
      // Both unary minus and the binary operators below go through the checking order constructor,
      // and each produces new storage.
      return new DoubleSymmetricMatrix( -A.dataVector_, A.order_ );
	}

	/// <summary>
	/// Prefix increment operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix to increment.</param>
	/// <returns>
	/// The incremented DoubleSymmetricMatrix.
	/// </returns>
	public static DoubleSymmetricMatrix operator ++( DoubleSymmetricMatrix A )
   {
	  // A is changed in place: its storage reference is replaced with the incremented vector, and
	  // A itself is returned. Other matrices that shared the old storage may not see the change.
	  A.DataVector = ++A.DataVector;

	  return A;
   }

	/// <summary>
	/// Prefix decrement operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix to decrement.</param>
	/// <returns>
	/// The decremented DoubleSymmetricMatrix.
	/// </returns>
   public static DoubleSymmetricMatrix  operator --( DoubleSymmetricMatrix A )
   {
	  // As with ++, A is changed in place and returned.
	  A.DataVector = --A.DataVector;

	  return A;
   }

	/// <summary>  
	/// Equality operator overload.
	/// </summary>
	/// <param name="A"> The first operand.</param>
	/// <param name="B"> The second operand.</param>
	/// <returns> <c>true</c> if the matrices are equal, <c>false</c> otherwise.</returns>
	/// <remarks>
	/// <para>
	/// This operator actually compares two DoubleSymmetricMatrix objects for equality.
	/// This operator provides the means to compare a DoubleSymmetricMatrix object
	/// to the value null.
	/// </para>
	/// <para>
	/// Two DoubleSymmetricMatrix objects are equal if they are the same size 
	/// and have the same values at the same index, that is: for all i and j, 
	/// A[i,j] = B[i,j]..
	/// </para>
	/// </remarks>
   public static bool operator ==( DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
   {
      // The cast to object avoids calling this operator recursively. Two nulls compare equal, and
      // a single null compares unequal.
      if ( (object)A==null )
         return (object)B==null ;

      return A.Equals( B );
   }

	/// <summary>  
	/// Inequality operator overload.
	/// </summary>
	/// <param name="A"> The first operand.</param>
	/// <param name="B"> The second operand.</param>
	/// <returns> 
	/// <c>true</c> if the matrices are not equal, <c>false</c> otherwise.</returns>
	/// <remarks>
	/// <para>
	/// This operator actually negates the result returned by DoubleSymmetricMatrix.operator==.
	/// This operator provides the means to compare a DoubleSymmetricMatrix object to the
	/// value null.
	/// </para>       
	/// </remarks>
   public static bool operator !=( DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
   {
      // Inequality is the exact negation of ==, including the null cases.
      return !( A == B );
   }

	/// <summary>
	/// Addition operator overload.
	/// </summary>
	/// <param name="A"> The first symmetric matrix summand.</param>
	/// <param name="B"> The second symmetric matrix summand.</param>
	/// <returns> The sum as an expression.</returns>
	/// <remarks>
	/// <para>
	/// The two symmetric matrices must be the same order, "n". The addition
	/// operation is implemented as an element-by-element summation.
	/// Each element of <c>B</c> is added to the corresponding
	/// element of <c>A</c>.
	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
   public static DoubleSymmetricMatrix operator +(
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		// Every binary matrix operator below requires equal orders. Each then operates slot by
		// slot on the packed storage, which matches element-wise because both matrices share the
		// same layout.
		if ( A.order_ != B.order_ ) throw new MismatchedSizeException(
			"Adding lower symmetric matrices", A.order_, B.order_ );

      return new DoubleSymmetricMatrix( A.dataVector_ + B.dataVector_, A.order_ );
	}

	/// <summary>
	/// Addition operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix summand.</param>
	/// <param name="s"> The scalar summand.</param>
	/// <returns> The sum operation as an expression.</returns>
	/// <remarks>
	/// <para>The addition operation is implemented as an element-by-element summation.
	/// The scalar <c>s</c> is added to each element of the symmetric matrix <c>A</c>.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix operator +( DoubleSymmetricMatrix A, double s )
   {
      return new DoubleSymmetricMatrix( A.dataVector_ + s, A.order_ );
   }
   
	/// <summary>
	///  Addition operator overload.
	/// </summary>
	/// <param name="s"> The scalar summand.</param>
	/// <param name="A"> The symmetric matrix summand.</param>
	/// <returns> The sum as an expression.</returns>
	/// <remarks>
	/// <para>The addition operation is implemented as an element-by-element
	/// summation. Each element of the result is a sum in which one summand is the
	/// scalar <c>s</c> and the other summand is the corresponding element of the
	/// symmetric matrix <c>A</c>.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix operator +( double s, DoubleSymmetricMatrix A )
   {
      return new DoubleSymmetricMatrix( A.dataVector_ + s, A.order_ );
   }
  
	/// <summary>
	/// Subtraction operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix minuend.</param>
	/// <param name="B"> The symmetric matrix subtrahend.</param>
	/// <returns> The difference as an expression.</returns>
	/// <remarks>
	/// <para>
	///  The two DoubleSymmetricMatrix objects must be the same order, "n". 
	///  The subtraction operation is implemented as an element-by-element subtraction.
	///  Each element of <c>B</c> is subtracted from the corresponding
	///  element of <c>A</c>.
	/// </para>
	///  </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
   public static DoubleSymmetricMatrix operator -(
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		if ( A.order_ != B.order_ ) throw new MismatchedSizeException(
			"Subtracting lower symmetric matrices", A.order_, B.order_ );

      return new DoubleSymmetricMatrix( A.dataVector_ - B.dataVector_, A.order_ );
	}
 
	/// <summary>
	/// Subtraction operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix minuend.</param>
	/// <param name="s"> The scalar subtrahend.</param>
	/// <returns> The difference as an expression.</returns>
	/// <remarks>
	///  The subtraction operation is implemented as an element-by-element subtraction.
	///  Each element of the result is a result in which the minuend
	///  is the corresponding element of the symmetric matrix <c>A</c> and
	///  the subtrahend is the scalar <c>s</c>.
	/// </remarks>
   public static DoubleSymmetricMatrix operator -( DoubleSymmetricMatrix A, double s )
   {
      return new DoubleSymmetricMatrix( A.dataVector_ - s, A.order_ );
   }
 
	/// <summary>
	/// Subtraction operator overload.
	/// </summary>
	/// <param name="s"> The scalar minuend.</param>
	/// <param name="A"> The symmetric matrix subtrahend.</param>
	/// <returns> The difference as an expression.</returns>
	/// <remarks>
	/// <para>The subtraction operation is implemented as an element-by-element subtraction.
	/// Each element of the result is a result in which the minuend
	/// is the scalar <c>s</c> and the subtrahend is the
	/// the corresponding element of the symmetric matrix <c>A</c>.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix operator -( double s, DoubleSymmetricMatrix A )
   {
      // Each element becomes s minus that element, so the order of operands matters here.
      return new DoubleSymmetricMatrix( s - A.dataVector_, A.order_ );
   }
 
	/// <summary>
	/// Multiplication operator overload.
	/// </summary>
	/// <param name="A"> The first symmetric matrix producing factor.</param>
	/// <param name="B"> The second symmetric matrix producing factor.</param>
	/// <returns> The product as an expression.</returns>
	/// <remarks>
	/// <para>
	/// The two symmetric matrices must be the same order, "n". The multiplication
	/// operation is implemented as an element-by-element multiplication.
	/// Each element of the DoubleSymmetricMatrix that comprises the product
	/// is the product of the corresponding elements of <c>A</c> and <c>B</c>.
	/// Note that this is not a true matrix multiplication.
  	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException">
	/// The symmetric matrices are not the same size.
	/// </exception>
	public static DoubleSymmetricMatrix operator *(
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		if ( A.order_ != B.order_ ) throw new MismatchedSizeException(
			"Multiplying lower symmetric matrices", A.order_, B.order_ );

      // This is an element-wise product, not a matrix product. The element-wise product of two
      // symmetric matrices is again symmetric, so it fits this storage.
      return new DoubleSymmetricMatrix( A.dataVector_ * B.dataVector_, A.order_ );
	}
 
	/// <summary>
	/// Multiplication operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix producing factor.</param>
	/// <param name="s"> The scalar producing factor.</param>
	/// <returns> The product as an expression.</returns>
	/// <remarks>
	/// <para>The multiplication operation is implemented as an element-by-element
	/// multiplication. Each element of the result is the product of the scalar
	/// <c>s</c> and the corresponding element of the symmetric matrix <c>A</c>.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix operator *( DoubleSymmetricMatrix A, double s )
   {
      return new DoubleSymmetricMatrix( A.dataVector_ * s, A.order_ );
   }

	/// <summary>
	/// Multiplication operator overload.
	/// </summary>
	/// <param name="s"> The scalar producing factor.</param>
	/// <param name="A"> The symmetric matrix producing factor.</param>
	/// <returns> The product as an expression.</returns>
	/// <remarks>
	/// <para>The multiplication operation is implemented as an element-by-element multiplication.
	/// Each element of the result is the product of the scalar <c>s</c> and the corresponding
	/// element of the symmetric matrix <c>A</c>.
	/// </para>
	/// </remarks>
   public static DoubleSymmetricMatrix operator *( double s, DoubleSymmetricMatrix A )
   {
      // Multiplication by a scalar is commutative, so this forwards to the A*s form.
      return A * s;
   }

	/// <summary>
	/// Division operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix dividend.</param>
	/// <param name="B"> The symmetric matrix divisor.</param>
	/// <returns> The quotient as an expression.</returns>
	/// <remarks>
	/// <para>The two symmetric matrices must be the same order, "n". The division
	/// operation is implemented as an element-by-element division. Each element of
	/// symmetric matrix <c>A</c> is the dividend, and each corresponding element
	/// of symmetric matrix<c>B</c> is the divisor.
	/// </para>
	/// </remarks>
	/// <exception cref="MismatchedSizeException"> The symmetric matrices are not the same size. </exception>
	public static DoubleSymmetricMatrix operator /(
		DoubleSymmetricMatrix A, DoubleSymmetricMatrix B )
	{
		if ( A.order_ != B.order_ ) throw new MismatchedSizeException(
			"Dividing lower symmetric matrices", A.order_, B.order_ );

      return new DoubleSymmetricMatrix( A.dataVector_ / B.dataVector_, A.order_ );
	}

	/// <summary>
	/// Division operator overload.
	/// </summary>
	/// <param name="A"> The symmetric matrix dividend.</param>
	/// <param name="s"> The scalar divisor.</param>
	/// <returns> The quotient as an expression.</returns>
	/// <remarks>
	/// The division operation is implemented as an element-by-element division.
	/// Each element of symmetric matrix <c>A</c> is the dividend, and the scalar
	/// <c>s</c> is the divisor.
	/// </remarks>
   public static DoubleSymmetricMatrix operator /( DoubleSymmetricMatrix A, double s )
   {
      return new DoubleSymmetricMatrix( A.dataVector_ / s, A.order_ );
   }

	/// <summary>
	/// Division operator overload.
	/// </summary>
	/// <param name="s"> The scalar dividend.</param>
	/// <param name="A"> The symmetric matrix divisor.</param>
	/// <returns> The quotient as an expression.</returns>
	/// <remarks> 
	/// <para>The division operation is implemented as an element-by-element division.
	/// Each element of the result is a quotient in which the dividend is the scalar <c>s</c>
	/// and the divisor is the corresponding element of the symmetric matrix <c>A</c>.
	/// </para>	
	/// </remarks>
   public static DoubleSymmetricMatrix operator /( double s, DoubleSymmetricMatrix A )
   {
      // Each element becomes s divided by that element. A zero element yields the floating-point
      // division result for that slot, since no check is made here.
      return new DoubleSymmetricMatrix( s / A.dataVector_, A.order_ );
   }

	#region --- License Management Code ------------------------------------------

   private static LicenseChecker license = new LicenseChecker();

   #endregion

}

}
