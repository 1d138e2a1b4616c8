using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
   /// <summary>
   /// Represents the LU factorization of a single precision banded matrix.
   /// </summary>
   /// <remarks>
   /// Based mostly on the Lapack procedure <c>sgbfa</c>.
   /// </remarks>
   [Serializable]
   public class FloatBandFact : ICloneable, ISerializable
   {
      #region Fields

      //
      // Fields used for serialization.
      //
      private const string PivotsName = "Pivots";
      /// <summary>
      /// These keys are shared by GetObjectData and the deserializing constructor. Renaming any of
      /// them breaks reading previously serialized factorizations.
      /// </summary>
      private const string InfoName = "Info";
      private const string OneNormName = "OneNorm";
      private const string InfNormName = "InfNorm";
      private const string LUFactName = "LUFact";
      private const string RowsName = "Rows";
      private const string UpperBandwidthName = "UpperBandwidth";
      private const string LowerBandwidthName = "LowerBandwidth";

		// The LU factorization is stored in a compact band form, as expected
		// by MatrixDotNetBlas.BandedFact. Each diagonal sits in its own row:
		// the first LowerBandwidth rows are space for fill-in, followed by the
		// upper diagonals, the main diagonal and the lower diagonals, giving
		// 2 * LowerBandwidth + UpperBandwidth + 1 rows.
      private FloatMatrix luFact_;

      // number of rows of original matrix
      private int rows_;

      // original upper bandwidth of matrix
      private int upperBandwidth_;

      // original lower bandwidth of matrix
      private int lowerBandwidth_;

      // one norm of original matrix
      private float oneNorm_;

      // infinity norm of original matrix
      private float infNorm_;

      // singular value index
      private int info_;
      
		// Pivot vector from factorization.
		private int[] ipvt_;

      #endregion


      #region Construction

      /// <summary>
      /// Used by Clone, which fills every field itself before returning.
      /// </summary>
      internal FloatBandFact()
      {}

      /// <overloads>
      /// <summary>
      /// Constructs a <c>FloatBandFact</c> from a <c>FloatBandMatrix</c> or a serialzied
      /// <c>FloatBandFact</c>.
      /// </summary>
      /// </overloads>
      /// <summary>
      /// Constructs a <c>FloatBandFact</c> from a <c>FloatBandMatrix</c>.
      /// </summary>
      /// <param name="A">The matrix to factor.</param>
      public FloatBandFact( FloatBandMatrix A )
      {
			// Factor(A) always also computes the one and infinity norms needed by ConditionNumber.
			Factor( A );
		}

      /// <summary>
      /// The constructor used to deserialize a serialized <see cref="FloatBandFact"/>.
      /// </summary>
      /// <param name="si">
      /// The System.Runtime.Serialization.SerializationInfo that holds
      /// the serialized object data about the <see cref="FloatBandFact"/>.
      /// </param>
      /// <param name="ctx">
      /// The System.Runtime.Serialization.StreamingContext that contains
      /// contextual information about the source or destination
      /// of the serialized stream associated with the <see cref="FloatBandFact"/>.
      /// </param>
		public FloatBandFact( SerializationInfo si, StreamingContext ctx )
      {
			// Values are looked up by name, so the read order need not match the order used in
			// GetObjectData.
			luFact_ = (FloatMatrix) si.GetValue( LUFactName, typeof( FloatMatrix ) );
			rows_ = (int) si.GetValue( RowsName, typeof( int ) );
			ipvt_ = (int[]) si.GetValue( PivotsName, typeof( int[] ) );
			lowerBandwidth_ = (int) si.GetValue( LowerBandwidthName, typeof( int ) );
			upperBandwidth_ = (int) si.GetValue( UpperBandwidthName, typeof( int ) );
			info_ = (int) si.GetValue( InfoName, typeof( int ) );
			oneNorm_ = (float) si.GetValue( OneNormName, typeof( float ) );
			infNorm_ = (float) si.GetValue( InfNormName, typeof( float ) );
		}
      #endregion


      #region Public Properties

      /// <summary>
      /// The number of rows of the <see cref="FloatBandMatrix"/> factorized.
      /// </summary>
      /// <value>The number of rows in the factorized <see cref="FloatBandMatrix"/>.</value>
      public int Rows { get { return rows_; } }

      /// <summary>
      /// The number of columns of the <see cref="FloatBandMatrix"/> factorized.
      /// </summary>
      /// <value>The number of columns in the factorized <see cref="FloatBandMatrix"/>.</value>
      public int Cols { get { return luFact_.Cols; } }

      /// <summary>
      /// The lower bandwidth of the <see cref="FloatBandMatrix"/>.
      /// </summary>
      /// <value>The lower bandwidth of the factorized <see cref="FloatBandMatrix"/>.</value>
      public int LowerBandwidth { get { return lowerBandwidth_; } }
      
		/// <summary>
      /// The upper bandwidth of the <see cref="FloatBandMatrix"/>.
      /// </summary>
      /// <value>The upper bandwidth of the factorized <see cref="FloatBandMatrix"/>.</value>
      public int UpperBandwidth { get { return upperBandwidth_; } }

      /// <summary>
      /// Tests whether the matrix is singular.
      /// </summary>
      /// <value>
      /// <c>true</c> if the matrix is singular;
      /// <c>false</c> otherwise.
      /// </value>
      public bool IsSingular { get { return  info_ > 0; } }

      /// <summary>
      /// Tests whether the matrix is non-singular.
      /// </summary>
      /// <value>
      /// <c>true</c> if the matrix is nonsingular;
      /// <c>false</c> otherwise.
      /// </value>
      public bool IsGood { get { return ! IsSingular; } }
      #endregion


      #region Public Methods

      /// <overloads>
      /// <summary>Factors the given matrix.</summary>
      /// </overloads>
      /// <summary>Factors the given matrix.</summary>
      /// <param name="A">The matrix to factor.</param>
      public void Factor( FloatBandMatrix A )
      {
         Factor( A, true );
      }

      /// <summary>
      /// Returns a matrix <c>X</c> so that <c>A * X = B</c>.
      /// </summary>
      /// <param name="B">The right hand side matrix.</param>
      /// <returns>The solution matrix.</returns>
      /// <exception cref="SingularMatrixException">
      /// Thrown if the factored matrix is singular.
      /// </exception>
      /// <exception cref="MismatchedSizeException">
      /// Thrown if the matrix <paramref name="B"/> has a different length than the
      /// number of rows of the factored matrix.
      /// </exception>
      /// <exception cref="NMathException">
      /// Thrown if the <c>MatrixDotNetBlas.SolveFromBandFact</c> method returns an
		/// error code.
      /// </exception>
      public FloatMatrix Solve( FloatMatrix B )
      {
         // info_ > 0 marks a zero pivot, so back substitution would divide by zero.
         if( IsSingular )
            throw new SingularMatrixException( "Attempted linear solve with singular matrix." );

         // Columns of the compact band form equal the columns of the original square matrix, so
         // this is the order n that B must match.
         if( luFact_.Cols != B.Rows )
            throw new MismatchedSizeException( "Linear solve", luFact_.Cols, B.Rows );

         // The solver overwrites its right-hand side with the solution, so it works on a clone and
         // B is left unchanged.
         FloatMatrix X = (FloatMatrix) B.Clone();

         // 'N' requests a solve with A itself rather than its transpose.
         char transChar = 'N';
         int info = MatrixDotNetBlas.SolveFromBandFact(
            (sbyte)transChar, Rows, lowerBandwidth_, upperBandwidth_,
            B.Cols, luFact_.DataBlock, luFact_.Rows, ipvt_, X.DataBlock, X.Rows );

         // A negative return value is minus the position of the invalid argument.
         if( info < 0 )
         {
            string msg = String.Format(
               "Ivalid parameter in call to MatrixDotNetBlas.SolveFromBandFact: {0}",
               -info );
            throw new NMathException( msg );
         }

         return X;
      }

      /// <summary>
      /// Returns the vector <c>x</c> so that <c>A * x = b</c>.
      /// </summary>
      /// <param name="b">The right hand side vector.</param>
      /// <returns>The solution vector.</returns>
      /// <exception cref="SingularMatrixException">
      /// Thrown if the matrix is singular.
      /// </exception>
      /// <exception cref="MismatchedSizeException">
      /// Thrown if the length of <paramref name="b"/> is different than the
      /// number of rows of the factored matrix.
      /// </exception>
      /// <exception cref="NMathException">
      /// Thrown if the <c>MatrixDotNetBlas.SolveFromBandFact</c> method 
		/// returns an error code.
		/// </exception>
      public FloatVector Solve( FloatVector b )
      {
         // The vector becomes a single-column matrix so that the matrix solver can be reused; the
         // answer is that column.
         FloatMatrix B = new FloatMatrix( b );
         FloatMatrix X = Solve( B );
         return X.Col(0);
      }

      /// <summary>
      /// Returns a matrix <c>X</c> so that <c>A * X = I</c> where <c>I</c>
      /// is the identity matrix.
      /// </summary>
      /// <exception cref="SingularMatrixException">
      /// Thrown if this matrix is singular.
      /// </exception>
      public FloatMatrix Inverse()
      {
         // This check comes before building the identity, so a singular matrix fails without
         // allocating the n x n right-hand side.
         if( IsSingular )
            throw new SingularMatrixException( "Attempted to invert a singular matrix." );

         // Solving against the identity yields the inverse column by column.
         FloatMatrix I = new FloatMatrix( Rows, Cols );
         I.Diagonal().Set( Slice.All, 1 );
         return Solve( I );
      }

      /// <summary>
      /// The determinant of the matrix.
      /// </summary>
      /// <returns>The determinant.</returns>
      public float Determinant()
      {
         // If the matrix is singular the determinat is zero
         if( IsSingular )
            return 0;

         // Each pivot entry that differs from its own index is a row interchange, and each
         // interchange flips the sign of the determinant.
         int sign = 1;
         for( int i = 0; i < ipvt_.Length; i++ )
         {
            if( i != ipvt_[ i ] )
               sign = -sign;
         }

         // In the compact form, rows 0..kl-1 hold fill-in and the next ku rows hold the upper
         // diagonals, so the main diagonal of U is row kl+ku. With kl = 1 and ku = 2 it is row 3.
         int mainDiagRow = lowerBandwidth_ + upperBandwidth_;

         // The determinant is the signed product of U's diagonal, since L has a unit diagonal.
         return sign * NMathFunctions.Product( luFact_.Row( mainDiagRow ) );
      }

      /// <summary>
      /// An estimate of the one norm condition number of the matrix.
		/// </summary>
		/// <remarks>
		/// The method uses an estimation tecnique which usually returns a value
		/// within a factor 5 of the true condition number.  See
		/// <see cref="ConditionNumber(NormType)"/> for more details.
		/// </remarks>
		/// <seealso cref="ConditionNumber(NormType)"/>.
		public float ConditionNumber()
      {
         // The one norm is the default because the norms cached at factor time are its input.
         return ConditionNumber( NormType.OneNorm );
      }

      /// <summary>
      /// An estimate of the condition number of the matrix.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method returns an estimate of the condition number by estimating
		/// the norm <c>||A-1||</c>, rather than computing it directly. The estimate
		/// is a lower bound on the norm, but is usually within a order of magnitude
		/// of the true norm. Since the condition number is defined to be the norm of
		/// the matrix times the norm of the inverse of the matrix, <c>||A|| *
		/// ||A-1||</c>, this is also an estimate of the condition number.
		/// </para>
		/// <para>
		/// In this routine we use a scheme proposed by W. Cheney, D. Kincaid,
		/// and J. Robert in <i>An Estimate for the Condition Number of a Matrix</i>,
		/// SIAM J. Numerical Analysis, Vol 16, No. 2, April 1979.
		/// </para>
		/// </remarks>
		/// <param name="norm">The matrix norm to use for calculating the estimate.</param>
		/// <returns>An estimate of the condition number of the matrix.</returns>
		/// <exception cref="NMathException">
		/// Thrown if the <c>MatrixDotNetBlas.CondNumberFromBandFact</c> method returns 
		/// an error code.
		/// </exception>
		/// <seealso cref="CenterSpace.NMath.Core.NormType"/>
		/// <seealso cref="MatrixFunctions.OneNorm(FloatBandMatrix)"/>
      /// <seealso cref="MatrixFunctions.InfinityNorm(FloatBandMatrix)"/>
      public float ConditionNumber( NormType norm )
      {
         // If the matrix is singular the matrix inverse is undefined
         if( IsSingular )
            return 0;

         char normType;
         float matrixNorm;

         // The condition estimate needs the norm of the original matrix. The factor no longer
         // holds it, so the value cached at factor time is used.
         switch( norm )
         {
            case NormType.OneNorm:
               matrixNorm = oneNorm_;
               // '1' and 'I' are the norm selector characters passed to the band condition
               // routine.
               normType = '1';
               break;

            case NormType.InfinityNorm:
               matrixNorm = infNorm_;
               normType = 'I';
               break;

            default:
            {
               string msg = "Invalid norm type in FloatBandFact::ConditionNumber.";
               throw new InvalidArgumentException( msg );
            }
         }

         // The routine estimates the norm of the inverse from the factors and combines it with the
         // supplied norm of A.
         float condNumber = MatrixDotNetBlas.CondNumberFromBandFact( (sbyte)normType, Rows,
            lowerBandwidth_, upperBandwidth_, luFact_.DataBlock, luFact_.Rows, ipvt_, 
            matrixNorm );

         // A negative return value signals an invalid argument, and its magnitude is the argument
         // position.
         if( condNumber < 0 )
         {
            string msg = String.Format(
               "Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromBandFact: {0}",
               -condNumber );
            throw new NMathException( msg );
         }

         return condNumber;
      }

      /// <summary>
      /// Fills a <see cref="SerializationInfo"/> object with the data
      /// in this <see cref="FloatBandFact"/>.
      /// </summary>
      /// <param name="si">
      /// The System.Runtime.Serialization.SerializationInfo that holds
      /// the serialized object data about the <see cref="FloatBandFact"/>.
      /// </param>
      /// <param name="ctx">
      /// The System.Runtime.Serialization.StreamingContext that contains
      /// contextual information about the source or destination
      /// of the serialized stream associated with the <see cref="FloatBandFact"/>.
      /// </param>
		public void GetObjectData( SerializationInfo si, StreamingContext ctx )
      {
         // The compact factor and the pivots are both needed to solve. The norms are needed for
         // condition estimates, and info_ tells whether the matrix is singular.
         si.AddValue( LUFactName, luFact_ );
         si.AddValue( RowsName, rows_ );
         si.AddValue( LowerBandwidthName, lowerBandwidth_ );
         si.AddValue( UpperBandwidthName, upperBandwidth_ );
         si.AddValue( PivotsName, ipvt_ );
         si.AddValue( InfoName, info_ );
         si.AddValue( OneNormName, oneNorm_ );
         si.AddValue( InfNormName, infNorm_ );
      }

      /// <summary>
		/// Creates a new copy of the <see cref="FloatBandFact"/> object.
		/// </summary>
		/// <returns>
		/// A new <see cref="FloatBandFact"/> object with a copy of the data of 
		/// the original <see cref="FloatBandFact"/> object.
		/// </returns>
		public object Clone()
      {
         // The parameterless constructor skips factoring; every field is assigned below.
         FloatBandFact factCopy = new FloatBandFact();
         factCopy.luFact_ = (FloatMatrix) this.luFact_.Clone();
         factCopy.rows_ = this.rows_;
         factCopy.upperBandwidth_ = this.upperBandwidth_;
         factCopy.lowerBandwidth_ = this.lowerBandwidth_;

         // The pivot array is copied, so the clone never shares pivots with this instance.
         factCopy.ipvt_ = new int[ this.ipvt_.Length ];
         // copy data
         Array.Copy( this.ipvt_, factCopy.ipvt_, this.ipvt_.Length );

         factCopy.oneNorm_ = this.oneNorm_;
         factCopy.infNorm_ = this.infNorm_;
         factCopy.info_ = this.info_;

         return factCopy;
      }
      #endregion


      #region Internal method


      // Factors the given matrix.
      internal void Factor( FloatBandMatrix A, bool estimateCond )
      {
         // An LU factorization of the band form is only defined here for square matrices.
         if( A.Rows != A.Cols )
            throw new MatrixNotSquareException( "Factor banded matrix.", A.Rows, A.Cols );

         if( estimateCond )
         {
            oneNorm_ = MatrixFunctions.OneNorm( A );
            infNorm_ = MatrixFunctions.InfinityNorm( A );
         }
         else
         {
            // -1 marks that no norms were computed for this factorization.
            oneNorm_ = -1;
            infNorm_ = -1;
         }

         upperBandwidth_ = A.UpperBandwidth;
         lowerBandwidth_ = A.LowerBandwidth;
         rows_ = A.Rows;

         // The routine fills in one pivot entry per row.
         ipvt_ = new int[ A.Rows ];

         // Construct the compact form of diagonal matrix which is expected by the
         // LINPACK routine SGBFA

			luFact_ = new FloatMatrix( 2 * A.LowerBandwidth + A.UpperBandwidth + 1, A.Cols );

			// This range is reused for every diagonal; its bounds are reset with Set before each
			// copy.
			Range r = new Range( 0, 0 );
			int index;

			// The first LowerBandwidth rows are left as zeros for the fill-in produced by
			// pivoting, so the highest upper diagonal goes in the next row.
			index = A.LowerBandwidth;
			// Upper diagonals are written from the highest one down toward the main diagonal, one
			// row each.
			for( int i = A.UpperBandwidth; i >= 1; i-- )
			{
				FloatVector diag = A.Diagonal( i );
				// Upper diagonal i has Cols - i elements and is right-aligned, so element (j, j+i)
				// lands in column j+i. With 5 columns and i = 2 that is columns 2..4.
				r.Set( A.Cols - diag.Length, Position.End, 1 );
				luFact_.Row( index )[ r ] = diag;
				index++;
			}

			// The main diagonal comes first, then each lower diagonal, continuing from the row
			// after the last upper diagonal.
			for( int i = 0; i >= -A.LowerBandwidth; i-- )
			{
				FloatVector diag = A.Diagonal( i );
				// Lower diagonals are left-aligned, so element (j+i', j) for offset i' lands in
				// column j.
				r.Set( 0, diag.Length - 1, 1 );
				luFact_.Row( index )[ r ] = diag;
				index++;
			}

         // The factorization overwrites luFact_ in place and fills ipvt_. A positive result is the
         // index of a zero pivot, which IsSingular reads later.
         info_ = MatrixDotNetBlas.BandedFact( A.Rows, A.Cols,
            lowerBandwidth_, upperBandwidth_, luFact_.DataBlock, luFact_.Rows, ipvt_ );
      }
      #endregion
      
      /// <summary>License Checker</summary>
		private static LicenseChecker license = new LicenseChecker();
   }
}
