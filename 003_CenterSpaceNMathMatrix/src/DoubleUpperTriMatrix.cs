using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
	/// <summary>
	/// Represents a double precision, square, upper triangular matrix.
    /// </summary>
	[ Serializable() ]
	public class DoubleUpperTriMatrix : ICloneable, ISerializable
	{
      /// <summary>
      /// Constructs a double precision, square, upper triangular matrix of the specified order.
      /// </summary>
      /// <param name="order">The order of the new matrix.</param>
      public DoubleUpperTriMatrix( int order )
      {
         // Storage holds order*(order+1)/2 entries, one past the packed index of the last diagonal
         // element. For order 3, DataIndex(2,2) = 5, so the vector has 6 entries.
         order_ = order;
         dataVector_ = new DoubleVector( DataIndex( order_-1, order_-1 ) + 1 );
      }

      /// <summary>
      /// Constructs a double precision, square, upper triangular matrix based on
      /// a <see cref="DoubleVector"/> of data.
      /// </summary>
      /// <param name="data">
      /// A <see cref="DoubleVector"/> with the data to make the new matrix.
      /// It must be a <c>DoubleVector</c> of length <c>n * (n + 1) / 2</c>, where
      /// <c>n</c> is the order of the new matrix.
      /// </param>
      /// <remarks>
      /// The following code will create a 3x3 upper triangular matrix:
      /// <code>
      /// DoubleVector data = new DoubleVector( new double[] { 0, 1, 2, 3, 4, 5 } );
      /// DoubleUpperTriMatrix M = new DoubleUpperTriMatrix( data );
      /// </code>
      /// This code will create the matrix
      /// <code>
      /// 0   3   4 
      /// 0   1   5 
      /// 0   0   2 
      /// </code>
      /// </remarks>
      public DoubleUpperTriMatrix( DoubleVector data )
      {
         // Returns -1 when the length is not a triangular number n*(n+1)/2. For example, 6 gives
         // order 3 and 5 is rejected.
         order_ = CalculateSize( data.Length );

         if( order_ == -1 )
         {
            // Only {0} appears in the message; the extra order_ argument is ignored by
            // String.Format.
            string msg = String.Format(
               "Vector of length {0} cannot be made into a square triangular matrix.",
               data.Length, order_ ); 
            throw new MatrixNotSquareException( msg );
         }

         // The given vector becomes this matrix's storage directly, so changes through either one
         // are visible in the other.
         dataVector_ = data;
      }

      /// <summary>
      /// Constructs a double precision, square, upper triangular matrix of the
      /// specified order based on  a <see cref="DoubleVector"/> of data.
      /// </summary>
      /// <param name="data">
      /// A <see cref="DoubleVector"/> of data for the
      /// new matrix. The first vector element corresponds to the matrix element
      /// at position (0, 0); the second vector element corresponds to the
      /// matrix element at (0,1); the third vector element corresponds to
      /// the matrix element at (1, 1); the fourth vector element corresponds to
      /// the matrix element at (0, 2) and so on.
      /// The input vector must have at least <c>n * (n + 1) / 2</c> elements
      /// where <c>n</c> is the specified order.
      /// </param>
      /// <param name="order">The order of the new matrix.</param>
      /// <remarks>
      /// The constructor attempts to make an <paramref name="order"/> x <paramref name="order"/> upper
      /// trianglar matrix from the input vector, making use of the first
      /// <c>order * ( order + 1 ) / 2</c> elements in the vector.
      /// </remarks>
      public DoubleUpperTriMatrix( DoubleVector data, int order )
      {
         order_ = order;
         // Only the first order*(order+1)/2 entries are addressed; any trailing entries are kept
         // in the vector but never read by the indexer.
         dataVector_ = data;

         // Unlike the single-argument constructor, a longer vector is accepted here. Only a
         // shorter one is rejected.
         if( dataVector_.Length < DataIndex( order_-1, order_-1 ) + 1 )
         {
            string msg = String.Format(
               "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.",
               dataVector_.Length, order_ );
            throw new MatrixNotSquareException( msg );
         }
      }

      // Internal constructor that doesn't check that the data vector
      // has exactly the right number of elements.
      internal DoubleUpperTriMatrix( DoubleVector data, int order, bool check )
      {
         // The check flag is never read. Callers must ensure the vector has at least
         // order*(order+1)/2 entries, or element access will fail later.
         dataVector_ = data;
         order_ = order;
      }

      /// <summary>
      /// Constructs an upper triangular matrix from a <see cref="DoubleMatrix"/>.
      /// </summary>
      /// <param name="A">The <c>DoubleMatrix</c> to make into an upper triangular matrix.</param>
      /// <remarks>
      /// This constructor only works for square matrices.
      /// </remarks>
      public DoubleUpperTriMatrix( DoubleMatrix A )
      {
         // The upper triangle is only defined for a square source, so row and column counts must
         // match.
         if( A.Rows != A.Cols )
         {
            string msg = "Non-square matrix cannot be made into a square triangular matrix.";
            throw new MatrixNotSquareException( msg );
         }

         // n*(n-1)/2 + n is n*(n+1)/2. For a 3x3 source that is 3 + 3 = 6 entries.
         dataVector_ = new DoubleVector( (A.Rows * (A.Rows - 1)) / 2 + A.Cols );

         order_ = A.Rows;

         // Copies column by column, taking rows 0..col of each column. This fills the vector in
         // the same order DataIndex expects: (0,0),(0,1),(1,1),(0,2),...
         int count = 0;
         for( int col = 0; col < A.Cols; col++)
            for( int row = 0; row <= col; row++)
               dataVector_[ count++ ] = A[ row, col ];
      }

      /// <summary>
      /// Constructs an upper-triangular matrix from a subpart
      /// of a <c>DoubleMatrix</c>.
      /// </summary>
      /// <param name="A">matrix from which to construct the upper triangular matrix</param>
      /// <param name="order">construct the upper-triangular matrix with this order</param>
      /// <remarks>
      /// Starting from the upper-left corner of the source matrix, this
      /// constructor copies the upper-triangular part of the source matrix
      /// to the new matrix.
      /// </remarks>
      public DoubleUpperTriMatrix( DoubleMatrix A, int order )
      {
         // Determine largest possible order
         order_ = A.Rows < A.Cols ? A.Rows : A.Cols;

         // The requested order may not exceed the smaller dimension, so a non-square source is
         // allowed as long as the leading square fits.
         if( order > order_ )
         {
            string msg = String.Format( "{0} x {0} leading submatrix is out of bounds.", order );
            throw new IndexOutOfRangeException( msg );
         }

         // order_ briefly held the largest allowed order for the bounds check and is now replaced
         // by the requested order.
         order_ = order;

         // Same n*(n+1)/2 storage size as in the square-matrix constructor, using the requested
         // order.
         dataVector_ = new DoubleVector( (order_ * (order_ - 1)) / 2 + order_ );

         int count = 0;
         for( int col = 0; col < order_; col++)
            for( int row = 0; row <= col; row++)
               dataVector_[ count++ ] = A[ row, col ];
      }

      /// <summary>
      /// Constructs a DoubleUpperTriMatrix from a DoubleSymmetricMatrix.
      /// </summary>
      /// <param name="A">The DoubleSymmetricMatrix to coerce to an upper triangular matrix.</param>
      public DoubleUpperTriMatrix( DoubleSymmetricMatrix A ) :
         this( A.DataVector, A.Order )
      {
      }

      /// <summary>
      /// The constructor used to deserialize a serialized <see cref="DoubleUpperTriMatrix"/>.
      /// </summary>
      /// <param name="si">
      /// The System.Runtime.Serialization.SerializationInfo that holds
      /// the serialized object data about the <see cref="DoubleUpperTriMatrix"/>.
      /// </param>
      /// <param name="ctx">
      /// The System.Runtime.Serialization.StreamingContext that contains
      /// contextual information about the source or destination
     /// of the serialized stream associated with the <see cref="DoubleUpperTriMatrix"/>.
      /// </param>
      public DoubleUpperTriMatrix( SerializationInfo si, StreamingContext ctx )
      {
         // The order is read first because the length check below needs it.
         order_ = (int) si.GetValue( OrderName, typeof( int ) );
         // The data vector restores itself from the same SerializationInfo that GetObjectData
         // filled via DoubleVector.GetObjectData.
         dataVector_ = new DoubleVector( si, ctx );

         // On deserialization the length must be at least large enough, as GetObjectData writes
         // the whole vector, which may be longer.
         if( dataVector_.Length < DataIndex( order_ - 1, order_ - 1 ) + 1 )
         {
            string msg = String.Format(
               "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.",
               dataVector_.Length, order_ );
            throw new MatrixNotSquareException( msg );
         }
      }

		/// <summary>
		/// Queries number of rows in matrix.
		/// </summary>
		/// <value>The number of rows in the matrix.</value>
		public int Rows { get { return order_; } }
      
		/// <summary>
		/// Queries number of columns in matrix.
		/// </summary>
		/// <value>The number of columns in the matrix.</value>
		public int Cols { get { return order_; } }

		/// <summary>
		/// The order of the matrix.
		/// </summary>
		/// <value>The order of the matrix.</value>
		public int Order { get { return order_; } }

		/// <summary>
		/// The one-dimensional DoubleVector data structure underlying the matrix.
		/// </summary>
		/// <value>
		/// A <see cref="DoubleVector"/> containing the linearized (packed columnwise)
		/// matrix data.
		/// </value>
		/// <remarks>
		/// Advanced users should use this property with caution.
		/// </remarks>
		public DoubleVector DataVector { get { return dataVector_; } }

      /// <summary>
      /// Indexer for setting and getting matrix elements.
      /// </summary>
      public double this[ int row, int col ]
      {
         get
         {
            // Only the upper bounds are checked here. Negative indices reach DataIndex or the row
            // > col test unchecked.
            if( row >= order_ || col >= order_ )
            {
               string msg = String.Format( "({0},{1}) is out of bounds.", row, col );
               throw new IndexOutOfRangeException( msg );
            }

            // Elements below the diagonal are not stored and always read as zero.
            return (row > col ? 0 : dataVector_[ DataIndex(row, col) ]);
         }
         set
         {
            if( row >= order_ || col >= order_ )
            {
               string msg = String.Format( "({0},{1}) is out of bounds.", row, col );
               throw new IndexOutOfRangeException( msg );
            }

            // Writing zero below the diagonal is accepted as a no-op, so code that sets a whole
            // square matrix elementwise still works. Any nonzero value there throws.
            if( row > col )
            {
               if( value != 0.0 )
               {
                  string msg = String.Format( "({0},{1}) is outside the upper triangular region of the matrix.", row, col );
                  throw new NonModifiableElementException( msg );
               }
            }
            else
               dataVector_[ DataIndex(row, col) ] = value;
         }
      }

      /// <summary>
      /// Creates a new <see cref="DoubleUpperTriMatrix"/> that has a deep copy
      /// of the data in the this <see cref="DoubleUpperTriMatrix"/>.
      /// </summary>
      public object Clone()
      {
         // The cloned vector is already the right length, so the unchecked constructor is used.
         return new DoubleUpperTriMatrix(
            (DoubleVector)dataVector_.Clone(), order_, false );
      }

      /// <summary>
      /// Sets this <see cref="DoubleUpperTriMatrix"/> to a deep copy of the data in the
      /// this <see cref="DoubleUpperTriMatrix"/>.
      /// </summary>
      public void DeepenThisCopy()
      {
         // After this call, this matrix no longer shares storage with any shallow copy or with a
         // vector it was built from.
         dataVector_ = (DoubleVector) dataVector_.Clone();
      }

      /// <summary>
      /// Returns a shallow copy of this <see cref="DoubleUpperTriMatrix"/>.
      /// </summary>
      /// <returns>
      /// A shallow copy of this <see cref="DoubleUpperTriMatrix"/>.
      /// </returns>
      public DoubleUpperTriMatrix ShallowCopy()
      {
         // The new matrix uses the same data vector, so element writes through either matrix
         // affect both.
         return new DoubleUpperTriMatrix( dataVector_, order_, false );
      }

      /// <summary>
      /// Creates a new matrix from the <c>k x k</c> leading submatrix of this
      /// upper triangular matrix.
      /// </summary>
      /// <param name="k">The size of the square submatrix to extract.</param>
      /// <remarks>
      /// The new matrix is a <i>copy</i> of the <c>k x k</c> leading submatrix
      /// of this matrix.
      /// </remarks>
      public DoubleUpperTriMatrix LeadingSubmatrix( int k )
      {
         // Only an upper bound is checked; k of zero or less is not rejected here.
         if( k > order_ )
         {
            string msg =
               String.Format( "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", k, order_ );
            throw new IndexOutOfRangeException( msg );
         }

         // The new matrix's data is just the first (k-1,k-1) element of this matrix's data
         DoubleVector newData = 
            dataVector_[ new Range( 0, DataIndex(k - 1, k - 1) ) ];

         // The extracted range has exactly k*(k+1)/2 entries, so no length check is needed.
         return new DoubleUpperTriMatrix( newData, k, false );
      }

      /// <summary>
      /// Resizes the matrix.
      /// </summary>
      /// <param name="order">new order.</param>
      /// <remarks>
      /// Data is preserved where possible.
      /// </remarks>
      public void Resize( int order )
      {
         // With columnwise packing, existing columns keep their positions when the order changes.
         // Growing appends new columns at the end, and shrinking drops trailing ones.
         order_ = order;
         // No need to recalculate the distances between the matrix pieces.
         dataVector_.Resize( DataIndex(order_ - 1, order_ - 1) + 1 );
      }

		/// <include file='Shared/MatrixComments.xml' path='MyDoc/Overloads[@name="ToString"]/Overload[@name="Default"]/*' />
      public override string ToString()
      {
         return FormatMatrix( false, null );
      }

		/// <include file='Shared/MatrixComments.xml' path='MyDoc/Overloads[@name="ToString"]/Overload[@name="Format"]/*' />
      public string ToString( string formatString )
      {
         return FormatMatrix( true, formatString );
      }

		/// <summary>
		/// Tests whether this <see cref="DoubleUpperTriMatrix"/> is equal to another object.
		/// </summary>
		/// <param name="o">The <see cref="object"/> to test for equality.</param>
		/// <returns>True if the matrices are equal.</returns>
		/// <remarks>
      /// Two matrices are considered equal if their dimensions are the same and
      /// all of the corresponding elements in each matrix are the same.
		/// </remarks>
		public override bool Equals( object o )
      {
         // An exact type match is required, so a subclass instance never compares equal to a base
         // instance.
         if( (o == null) || (o.GetType() != this.GetType()) )
            return false;

         DoubleUpperTriMatrix oMat = (DoubleUpperTriMatrix) o;
         // Matrices of different order are unequal even if their vectors could compare equal.
         if( oMat.order_ != order_ )
            return false;

         // Equality is decided on the packed storage, so only the stored upper triangle is
         // compared.
         return dataVector_.Equals( oMat.DataVector );
      }

		/// <summary>Returns the hashcode for this matrix.</summary>
		/// <returns>The hashcode for this matrix.</returns>
		public override int GetHashCode()
      {
         int hash = dataVector_.GetHashCode();

         // The order is mixed in so that equal data with different orders tends to hash
         // differently, which fits Equals checking the order.
         hash ^= order_;

         return hash;
      }

      /// <summary>
      /// Fills a <see cref="SerializationInfo"/> object with the data
      /// in this <see cref="DoubleUpperTriMatrix"/>.
      /// </summary>
      /// <param name="si">
      /// The System.Runtime.Serialization.SerializationInfo that holds
      /// the serialized object data about the <see cref="DoubleUpperTriMatrix"/>.
      /// </param>
      /// <param name="ctx">
      /// The System.Runtime.Serialization.StreamingContext that contains
      /// contextual information about the source or destination
      /// of the serialized stream associated with the <see cref="DoubleUpperTriMatrix"/>.
      /// </param>
      public void GetObjectData( SerializationInfo si, StreamingContext ctx )
      {
         // The order is stored under OrderName. The vector then adds its own entries, which the
         // deserializing constructor reads back with new DoubleVector(si, ctx).
         si.AddValue( OrderName, order_, order_.GetType() );
         dataVector_.GetObjectData( si, ctx );
      }

      /// <summary>
      /// The transpose of the upper triangular matrix. This is a
      /// <see cref="DoubleLowerTriMatrix"/>.
      /// </summary>
      public DoubleLowerTriMatrix Transpose()
      {
         // The lower triangular matrix is built on this matrix's data vector. Packed upper storage
         // by columns has the same element order as packed lower storage by rows.
         return new DoubleLowerTriMatrix( dataVector_, order_, false );
      }

      // Utility function for formatting a matrix as a sting.
      private string FormatMatrix( bool useFormatString, string formatString )
      {
         // A typed zero is used so that the format string is applied to the implied lower entries
         // just as it is to the stored ones.
         double zero = 0;

         System.Text.StringBuilder builder = new StringBuilder();

         string s = String.Format( "{0}x{1} [ ", order_, order_ );
         builder.Append( s );
         for( int row = 0; row < order_; row++ )
         {
            for( int col = 0; col < order_; col++ )
            {
               // Positions below the diagonal print as zero instead of reading storage, since they
               // are not stored.
               if( row > col )
                  if( useFormatString )
                     builder.Append( zero.ToString( formatString ) );
                  else
                     builder.Append( zero );
               else
                  if( useFormatString )
                     builder.Append( dataVector_[ DataIndex( row, col ) ].ToString(
                        formatString ) );
                  else
                     builder.Append( dataVector_[ DataIndex( row, col ) ] );

               builder.Append( ' ' );
               // separation for rows
               if( col == order_ - 1 && row < order_ - 1)
                  builder.Append( ' ' );
            }
         }
         builder.Append( ']' );

         return builder.ToString();
      }

      private int DataIndex( int r, int c )
      {
         // Column c starts after the c*(c+1)/2 entries of columns 0..c-1. For example, (1,2) maps
         // to 3 + 1 = 4. The formula is only meaningful for r <= c.
         return (c * (c + 1)) / 2 + r;
      }

      private int CalculateSize( int l )
      {
         // n*(n+1) = 2*l must hold for a triangular length l. The floor of sqrt(2l) is the only
         // candidate n. For l = 6, k = 12, s = 3 and 3*4 = 12 gives 3. For l = 5, k = 10, s = 3
         // and 12 != 10 gives -1.
         int k = 2 * l;
         int s = (int) Math.Floor( Math.Sqrt( k ) );

         // A zero length gives s = 0 and 0 == 0, so an empty vector yields order 0 rather than -1.
         if( s * (s + 1) == k )
            return s;
         else
            return -1;
      }

      //
      // This code completes the met requirements for CLS operator overloading.
      // See the Microsoft .NET Framework documentation for more information.
      //

      #region Static Methods

      /// <summary>
      /// Negation of a matrix.
      /// </summary>
      /// <param name="A">Matrix to negate.</param>
      /// <returns>Result of the elementwise negation operation.</returns>
      public static DoubleUpperTriMatrix Negate( DoubleUpperTriMatrix A ) { return -A; }

      /// <summary>
      /// Addition of two matrices.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="B">Right matrix in operation.</param>
      /// <returns>Result of the elementwise addition operation.</returns>
      public static DoubleUpperTriMatrix Add( DoubleUpperTriMatrix A,
                                              DoubleUpperTriMatrix B )
      {
         // The named static methods forward to the operators so that languages without operator
         // overloading get the same behaviour.
         return A + B;
      }

      /// <summary>
      /// Addition of a matrix and a scalar.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="s">Right scalar in operation.</param>
      /// <returns>Result of the elementwise addition operation.</returns>
      public static DoubleUpperTriMatrix Add( DoubleUpperTriMatrix A, double s )
      {
         return A + s;
      }

      /// <summary>
      /// Addition of a matrix and a scalar.
      /// </summary>
      /// <param name="s">left scalar in operation.</param>
      /// <param name="A">right matrix in operation.</param>
      /// <returns>Result of the elementwise addition operation.</returns>
      public static DoubleUpperTriMatrix Add( double s, DoubleUpperTriMatrix A )
      {
         // Scalar addition commutes, so this reuses the matrix-first form.
         return A + s;
      }
      
      /// <summary>
      /// Subtraction of two matrices.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="B">Right matrix in operation.</param>
      /// <returns>Result of the elementwise subtraction operation.</returns>
      public static DoubleUpperTriMatrix Subtract( DoubleUpperTriMatrix A,
                                                   DoubleUpperTriMatrix B )
      {
         return A - B;
      }
      
      /// <summary>
      /// Subtraction of a matrix and a scalar.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="s">Right scalar in operation.</param>
      /// <returns>Result of the elementwise subtraction operation.</returns>
      public static DoubleUpperTriMatrix Subtract( DoubleUpperTriMatrix A, double s )
      {
         return A - s;
      }
      
      /// <summary>
      /// Subtraction of a matrix and a scalar.
      /// </summary>
      /// <param name="s">Left scalar in operation.</param>
      /// <param name="A">Right matrix in operation.</param>
      /// <returns>Result of the elementwise subtraction operation.</returns>
      public static DoubleUpperTriMatrix Subtract( double s, DoubleUpperTriMatrix A )
      {
         // The argument order is kept here because subtraction does not commute: each stored
         // element becomes s minus that element.
         return s - A;
      }
      
      /// <summary>
      /// Multiplication of two matrices.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="B">Right matrix in operation.</param>
      /// <returns>Result of the elementwise multiplication operation.</returns>
      public static DoubleUpperTriMatrix Multiply( DoubleUpperTriMatrix A,
                                                   DoubleUpperTriMatrix B )
      {
         return A * B;
      }
      
      /// <summary>
      /// Multiplication of a matrix and a scalar.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="s">Right scalar in operation.</param>
      /// <returns>Result of the elementwise multiplication operation.</returns>
      public static DoubleUpperTriMatrix Multiply( DoubleUpperTriMatrix A, double s )
      {
         // Scalar multiplication commutes, so either order yields the same matrix.
         return s * A;
      }
      
      /// <summary>
      /// Multiplication of a matrix and a scalar.
      /// </summary>
      /// <param name="s">Left scalar in operation.</param>
      /// <param name="A">Right matrix in operation.</param>
      /// <returns>Result of the elementwise multiplication operation.</returns>
      public static DoubleUpperTriMatrix Multiply( double s, DoubleUpperTriMatrix A )
      {
         return s * A;
      }
      
      /// <summary>
      /// Division of two matrices.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="B">Right matrix in operation.</param>
      /// <returns>Result of the elementwise division operation.</returns>
      public static DoubleUpperTriMatrix Divide( DoubleUpperTriMatrix A,
                                                 DoubleUpperTriMatrix B )
      {
         return A / B;
      }
      
      /// <summary>
      /// Division of a matrix and a scalar.
      /// </summary>
      /// <param name="A">Left matrix in operation.</param>
      /// <param name="s">Right scalar in operation.</param>
      /// <returns>Result of the elementwise division operation.</returns>
      public static DoubleUpperTriMatrix Divide( DoubleUpperTriMatrix A, double s )
      {
         return A / s;
      }
      
      /// <summary>
      /// Division of a matrix and a scalar.
      /// </summary>
      /// <param name="s">Left scalar in operation.</param>
      /// <param name="A">Right matrix in operation.</param>
      /// <returns>Result of the elementwise division operation.</returns>
      public static DoubleUpperTriMatrix Divide( double s, DoubleUpperTriMatrix A )
      {
         // The argument order is kept because division does not commute: each stored element
         // becomes s divided by that element.
         return s / A;
      }
      #endregion

      #region Operators

      #region Conversions

		/// <summary>
		/// Convert a <see cref="FloatUpperTriMatrix"/> to a <see cref="DoubleUpperTriMatrix"/>.
		/// </summary>
		public static implicit operator DoubleUpperTriMatrix( FloatUpperTriMatrix A )
      {
         // The float data vector is converted by cast and used as the new matrix's storage with
         // the same order.
         return new DoubleUpperTriMatrix( (DoubleVector) A.DataVector, A.Rows, false );
      }

      #endregion

      #region Comparison Operators

		/// <summary>
		/// <see cref="DoubleUpperTriMatrix"/> equality operator.
		/// </summary>
		/// <param name="A">Left-hand side of expression.</param>
		/// <param name="B">Right-hand side of expression.</param>
		/// <returns>
		/// Result of the expression <c>A == B</c>.
		/// </returns>
		/// <remarks>
		/// Two matrices are considered equal if their dimensions are the same and
		/// all of the corresponding elements in each matrix are the same.
		/// </remarks>
		public static bool operator ==( DoubleUpperTriMatrix A, DoubleUpperTriMatrix B )
      {
         // Casts to object avoid recursing into this operator when testing for null. Two nulls
         // compare equal, and a null and a non-null compare unequal.
         if( (object) A == null )
            return (object) B == null;
         else
            return A.Equals( B );
      }

		/// <summary>
		/// <see cref="DoubleUpperTriMatrix"/> inequality operator.
		/// </summary>
		/// <param name="A">Left-hand side of expression.</param>
		/// <param name="B">Right-hand side of expression.</param>
		/// <returns>
		/// Result of the expression <c>A != B</c>.
		/// </returns>
		/// <remarks>
		/// Two matrices are considered equal if their dimensions are the same and
		/// all of the corresponding elements in each matrix are the same.
		/// </remarks>
		public static bool operator !=( DoubleUpperTriMatrix A, DoubleUpperTriMatrix B )
      { return !(A == B); }

      #endregion

      #region Arithmetic Operators

      #region Unary operator

      /// <summary>
      /// Unary plus operator.
      /// </summary>
      /// <param name="A">Right-hand side of expression.</param>
      /// <returns>A</returns>
      public static DoubleUpperTriMatrix operator+( DoubleUpperTriMatrix A )
      {
         // Returns the same instance, not a copy.
         return A;
      }
      
      /// <summary>
      /// Unary minus operator.
      /// </summary>
      /// <param name="A">Right-hand side of expression.</param>
      /// <returns>The result of the elementwise <c>Negation</c> operation on A.</returns>
      public static DoubleUpperTriMatrix operator-( DoubleUpperTriMatrix A )
      {
         // Negation acts on the packed vector only; the implied lower zeros stay zero.
         return new DoubleUpperTriMatrix( -A.dataVector_, A.order_, false );
      }

      #endregion

      #region Binary operators

      /// <summary>
      /// Addition operator.
      /// </summary>
      /// <param name="A">Left-hand side of expression.</param>
      /// <param name="B">Right-hand side of expression.</param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Addition</c> operation on A and B.
      /// </returns>
      public static DoubleUpperTriMatrix operator+( DoubleUpperTriMatrix A, DoubleUpperTriMatrix B )
      {
         // Both operands must have the same order, which also makes their packed vectors the same
         // length for the elementwise operation.
         if( A.order_ != B.order_ )
            throw new MismatchedSizeException(
               "Adding upper triangular matrices", A.order_, B.order_ );

         return new DoubleUpperTriMatrix( A.dataVector_ + B.dataVector_, A.order_, false );
      }

      /// <summary>
      /// Addition operator
      /// </summary>
      /// <param name="A">Left-hand side of expression.</param>
      /// <param name="s">Right-hand side of expression.</param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Addition</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator+( DoubleUpperTriMatrix A, double s )
      {
         // The scalar is added only to stored entries, so the lower triangle still reads as zero.
         // For example, A + 1 does not put ones below the diagonal.
         return new DoubleUpperTriMatrix( A.dataVector_ + s, A.order_, false );
      }

      /// <summary>
      /// Addition operator.
      /// </summary>
      /// <param name="s">Left-hand side of expression.</param>
      /// <param name="A">Right-hand side of expression.</param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Addition</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator+( double s, DoubleUpperTriMatrix A )
      {
         return A + s;
      }
      
      /// <summary>
      /// Subtraction operator.
      /// </summary>
      /// <param name="A">Left-hand side of expression.</param>
      /// <param name="B">Right-hand side of expression.</param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Subtraction</c> operation on A and B.
      /// </returns>
      public static DoubleUpperTriMatrix operator-( DoubleUpperTriMatrix A, DoubleUpperTriMatrix B )
      {
         if( A.order_ != B.order_ )
            throw new MismatchedSizeException(
               "Subtracting upper triangular matrices", A.order_, B.order_ );

         // The elementwise difference runs over the packed vectors. The result gets a new vector
         // from the vector operator, built with the unchecked constructor.
         return new DoubleUpperTriMatrix( A.dataVector_ - B.dataVector_, A.order_, false );
      }
      
      /// <summary>
      /// Subtraction operator.
      /// </summary>
      /// <param name="A">Left-hand side of expression.</param>
      /// <param name="s">Right-hand side of expression.</param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Subtraction</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator-( DoubleUpperTriMatrix A, double s )
      {
         // As with addition, only stored entries change; the implied lower zeros are unaffected by
         // the scalar.
         return new DoubleUpperTriMatrix( A.dataVector_ - s, A.order_, false );
      }
      
      /// <summary>
      /// Subtraction operator.
      /// </summary>
      /// <param name="s">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="A">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Subtraction</c> operation on s and A.
      /// </returns>
      public static DoubleUpperTriMatrix operator-( double s, DoubleUpperTriMatrix A )
      {
         // Computes s minus each stored element; entries below the diagonal still read as zero
         // rather than s.
         return new DoubleUpperTriMatrix( s - A.dataVector_, A.order_, false );
      }
      
      /// <summary>
      /// Multiplication operator.
      /// </summary>
      /// <param name="A">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="B">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Multiplication</c> operation on A and B.
      /// </returns>
      public static DoubleUpperTriMatrix operator*( DoubleUpperTriMatrix A,
                                                    DoubleUpperTriMatrix B )
      {
         if( A.order_ != B.order_ )
            throw new MismatchedSizeException(
               "Multiplying upper triangular matrices", A.order_, B.order_ );

         // This is an elementwise product of stored entries, not a matrix product.
         return new DoubleUpperTriMatrix( A.dataVector_ * B.dataVector_, A.order_, false );
      }
      
      /// <summary>
      /// Multiplication operator.
      /// </summary>
      /// <param name="A">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="s">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Multiplication</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator*( DoubleUpperTriMatrix A, double s )
      {
         // Only stored entries are scaled; the result shares no storage with A.
         return new DoubleUpperTriMatrix( A.dataVector_ * s, A.order_, false );
      }
      
      /// <summary>
      /// Multiplication operator.
      /// </summary>
      /// <param name="s">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="A">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Multiplication</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator*( double s, DoubleUpperTriMatrix A )
      {
         // Reuses the matrix-first form, since scalar multiplication commutes.
         return A * s;
      }
      
      /// <summary>
      /// Division operator.
      /// </summary>
      /// <param name="A">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="B">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Division</c> operation on A and B.
      /// </returns>
      public static DoubleUpperTriMatrix operator/( DoubleUpperTriMatrix A,
                                                    DoubleUpperTriMatrix B )
      {
         if( A.order_ != B.order_ )
            throw new MismatchedSizeException(
               "Dividing upper triangular matrices", A.order_, B.order_ );

         // This is an elementwise quotient over stored entries. A zero stored in B's upper
         // triangle therefore takes part in the division.
         return new DoubleUpperTriMatrix( A.dataVector_ / B.dataVector_, A.order_, false );
      }
      
      /// <summary>
      /// Division operator.
      /// </summary>
      /// <param name="A">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="s">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Division</c> operation on A and s.
      /// </returns>
      public static DoubleUpperTriMatrix operator/( DoubleUpperTriMatrix A, double s )
      {
         // Only stored entries are divided; the lower triangle is never touched.
         return new DoubleUpperTriMatrix( A.dataVector_ / s, A.order_, false );
      }
      
      /// <summary>
      /// Division operator.
      /// </summary>
      /// <param name="s">
      /// Left-hand side of expression.
      /// </param>
      /// <param name="A">
      /// Right-hand side of expression.
      /// </param>
      /// <returns>
      /// A new matrix that is the result of the elementwise <c>Division</c> operation on s and A.
      /// </returns>
      public static DoubleUpperTriMatrix operator/( double s, DoubleUpperTriMatrix A )
      {
         // Divides s by each stored entry. Zeros on or above the diagonal of A are divided into;
         // the implied lower zeros are not.
         return new DoubleUpperTriMatrix( s / A.dataVector_, A.order_, false );
      }

      #endregion // binary operators

      #endregion // CLS arithmetic operator overloads

      #endregion // operators

      #region Fields

      //
      // Format for serializing matrix data
      //
      private const string DataName = "Data";
      /// <summary>
      /// This is the key the serializer and the deserializing constructor share for the order.
      /// Renaming it breaks reading previously serialized data.
      /// </summary>
      private const string OrderName = "Order";

		// order of this square matrix
		private int order_;

		// One dimensional linearized data structure (packed columnwise).
		private DoubleVector dataVector_;

		/// <summary>License Checker</summary>
		private static LicenseChecker license = new LicenseChecker();

		#endregion Fields
	}
}
