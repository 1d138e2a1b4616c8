using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
	/// <summary>
	/// Banded LU factorization of a double complex precision matrix.
	/// </summary>
	[Serializable]
	public class DoubleComplexBandFact : ICloneable, ISerializable
	{
      #region Serialization fields and constructor.

		// Serialization tags
      private const string PivotsName = "Pivots";
      private const string InfoName = "Info";
      private const string OneNormName = "OneNorm";
      private const string InfNormName = "InfNorm";

      private const string LUFactName = "LUFact";
      private const string RowsName = "Rows";
      private const string UpperBandwidthName = "UpperBandwidth";
      private const string LowerBandwidthName = "LowerBandwidth";

      // Serialization constructor.	
		public DoubleComplexBandFact(SerializationInfo si, StreamingContext ctx)
		{
         // Values are read under the same tags GetObjectData writes, so a tag renamed in one place
         // has to be renamed in the other too.
         luFact_ = 
            (DoubleComplexMatrix)si.GetValue(LUFactName, 
            typeof(DoubleComplexMatrix));

         rows_ = (int)si.GetValue(RowsName, typeof(int));
         ipvt_ = (int[])si.GetValue(PivotsName, typeof(int[]));
         lowerBandwidth_ = (int)si.GetValue(LowerBandwidthName, 
				typeof(int));
         upperBandwidth_ = (int)si.GetValue(UpperBandwidthName, 
				typeof(int));
         info_ = (int)si.GetValue(InfoName, typeof(int));
         oneNorm_ = (double)si.GetValue(OneNormName, typeof(double));
         infNorm_ = (double)si.GetValue(InfNormName, typeof(double));
      }

      #endregion

		#region Construction

		// Default constructor
		internal DoubleComplexBandFact()
		{}

      /// <summary>
      /// Construct a LU factorization.
      /// </summary>
      /// <param name="A">Matrix to factor.</param>
		public DoubleComplexBandFact(DoubleComplexBandMatrix A)
		{
			Factor(A);
		}

		#endregion

		#region Public methods

      /// <summary>
      /// Number of rows, the same as the number of columns.
      /// </summary>
		public int Rows
		{
			get { return rows_; }
		}

      /// <summary>
      /// Number of columns, the same as the number of rows.
      /// </summary>
		public int Cols
		{
			get { return luFact_.Cols; }
		}

      /// <summary>
      /// The lower bandwidth of the original matrix.
      /// </summary>
      public int LowerBandwidth
		{
			get { return lowerBandwidth_; }
		}

      /// <summary>
      /// The upper bandwidth of the original matrix.
      /// </summary>
      public int UpperBandwidth
		{
			get { return upperBandwidth_; }
		}

      /// <summary>
      /// Is the matrix singular?
      /// </summary>
      public bool IsSingular
		{
			// A negative info_ is not counted as singular here.
			get { return ( info_ > 0 ? true : false ); }
		}
		
      /// <summary>
      /// Is the matrix non-singular?
      /// </summary>
      public bool IsGood
		{
         get { return !IsSingular; }
		}

      /// <summary>
      /// Factor a banded matrix.
      /// </summary>
      /// <param name="A">Matrix to factor.</param>
      public void Factor( DoubleComplexBandMatrix A )
      {
         Factor( A, true );
      }

      /// <summary>
      /// Linear solve A*X=B. A is the original factored matrix 
      /// and B is the right hand side matrix.
      /// </summary>
      /// <param name="B">Right hand side matrix.</param>
      /// <returns>X the left hand side solution matrix.</returns>
      public DoubleComplexMatrix Solve( DoubleComplexMatrix B )
      {
         if ( IsSingular )
            throw new SingularMatrixException(
               "Attempted linear solve with singular matrix.");
         if ( luFact_.Cols != B.Rows )
            throw new MismatchedSizeException("Linear solve", 
               luFact_.Cols, B.Rows);

         // The kernel overwrites the right-hand side in place, so it works on a copy and B is left
         // unchanged.
         DoubleComplexMatrix X = (DoubleComplexMatrix)B.Clone();

         char mode = 'N';
         // Mode 'N' solves with A itself, not with its transpose. The leading dimension passed is
         // the band storage row count, not Rows.
         int result = MatrixDotNetBlas.SolveFromBandFact((SByte)mode, Rows,
            lowerBandwidth_, upperBandwidth_,
            B.Cols, luFact_.DataBlock, luFact_.Rows, 
				ipvt_, X.DataBlock, X.Rows);

         // A negative result gives the index of the bad argument, so it is negated for the
         // message.
         if ( result < 0 )
         {
            string message = 
               String.Format("Ivalid parameter in call to " +
               "MatrixDotNetBlas.SolveFromBandFact: {0}", -result);
            throw new NMathException( message );
         }

         return X;
      }

      /// <summary>
      /// Linear solve A*x=b. A is the original factored matrix 
      /// and b is the right hand side vector.
      /// </summary>
      /// <param name="b">Right hand side vector.</param>
      /// <returns>x the left hand side solution vector.</returns>
      public DoubleComplexVector Solve( DoubleComplexVector b )
      {
         // The vector becomes a one-column matrix, and column 0 of the solution is the answer.
         DoubleComplexMatrix BMat = new DoubleComplexMatrix( b );
         DoubleComplexMatrix XMat = Solve( BMat );

         return XMat.Col(0);
      }

      /// <summary>
      /// Computes the matrix inverse using the factorization.
      /// </summary>
      /// <returns>Matrix inverse.</returns>
      public DoubleComplexMatrix Inverse()
      {
         if ( IsSingular )
            throw new SingularMatrixException(
               "Attempted to invert a singular matrix.");

         // Solve A*M = I
         DoubleComplexMatrix I = new DoubleComplexMatrix( Rows, Cols );
         // Solving against the identity gives one column of the inverse for each column of I.
         I.Diagonal().Set( Slice.All, 1 );

         return Solve( I );
      }

      /// <summary>
      /// Computes the matrix determinant using factorization.
      /// </summary>
      /// <returns>Determinant of the matrix.</returns>
      public DoubleComplex Determinant()
      {
         // A singular matrix returns zero here instead of throwing, unlike Solve and Inverse.
         if ( IsSingular )
            return new DoubleComplex( 0.0 );
         else
         {
            int sign = 1;

            // Each pivot entry that differs from its own index is counted as one row swap, and
            // each swap flips the sign of the determinant.
            for ( int i = 0; i < ipvt_.Length; ++i )
               if ( i != ipvt_[i] )
                  sign = -sign;

            // After factoring, row LowerBandwidth+UpperBandwidth of the band storage holds the
            // diagonal of U, so its product times the pivot sign gives the determinant.
            int index = LowerBandwidth + UpperBandwidth;
            return sign*NMathFunctions.Product(luFact_.Row(index));
         }
      }

      /// <summary>
      /// Estimate the L1 condition number of the full matrix.
      /// </summary>
      /// <returns>L1 condition number.</returns>
      public double ConditionNumber()
      {
         return ConditionNumber( NormType.OneNorm );
      }

      /// <summary>
      /// Estimate the condition number of the full matrix.
      /// </summary>
      /// <param name="norm">norm type</param>
      /// <returns>condition number.</returns>
      public double ConditionNumber( NormType norm )
      {
         // A singular matrix returns 0 here rather than an infinite condition number.
         if ( IsSingular )
            return 0.0;
         else
         {
            char mode;
            double matrixNorm;

            switch( norm )
            {
               case NormType.OneNorm:
                  matrixNorm = oneNorm_;
                  // The mode character has to match the norm that was passed in. '1' selects the
                  // one-norm estimate and 'I' the infinity-norm estimate.
                  mode = '1';
                  break;
               case NormType.InfinityNorm:
                  matrixNorm = infNorm_;
                  mode = 'I';
                  break;
               default:
                  throw new InvalidArgumentException("Invalid norm type in " +
                     "DoubleComplexBandFact::ConditionNumber.");
            }

            double result = 
               MatrixDotNetBlas.CondNumberFromBandFact((SByte)mode,
					Rows, lowerBandwidth_, upperBandwidth_, 
					luFact_.DataBlock, luFact_.Rows, ipvt_, 
					matrixNorm);

            // Negative results are parameter errors. Non-negative results are returned as they
            // are.
            if ( result < 0 )
            {
               string message = 
                  String.Format("Ivalid parameter in call to " +
                  "MatrixDotNetBlas.CondNumberFromBandFact: {0}", 
						-result );
               throw new NMathException( message );
            }

            return result;
         }
      }
      #endregion
		#region ISerializable interface
      /// <summary>
      /// Required method for serialization.
      /// </summary>
      /// <param name="si"></param>
      /// <param name="ctx"></param>
		public void GetObjectData(SerializationInfo si, StreamingContext ctx)
		{
			si.AddValue( LUFactName, luFact_);
         si.AddValue( RowsName, rows_);
         si.AddValue( LowerBandwidthName, lowerBandwidth_);
         si.AddValue( UpperBandwidthName, upperBandwidth_);
         si.AddValue( PivotsName, ipvt_ );
         si.AddValue( InfoName, info_);
         si.AddValue( OneNormName, oneNorm_ );
         si.AddValue( InfNormName, infNorm_ );
		}

		#endregion

		#region ICloneable interface

      /// <summary>
      /// Required method for ICloneable interface.
      /// </summary>
      /// <returns>A deep copy of the object.</returns>
      public object Clone()
      {
         // The internal constructor is used so that Factor does not run again. Every field is set
         // below.
         DoubleComplexBandFact clone = new DoubleComplexBandFact();

         clone.luFact_ = (DoubleComplexMatrix)luFact_.Clone();
         clone.rows_ = rows_;
         clone.upperBandwidth_ = upperBandwidth_;
         clone.lowerBandwidth_ = lowerBandwidth_;

         // The pivot array is copied rather than shared, so the clone stays independent of this
         // object.
         clone.ipvt_ = new int[ipvt_.Length];
         System.Array.Copy( ipvt_, clone.ipvt_, ipvt_.Length );

         clone.oneNorm_ = oneNorm_;
         clone.infNorm_ = infNorm_;
         clone.info_ = info_;

         return clone;
      }

		#endregion
      #region Private implementation

      // LU matrix storage.
      // Elements are stored by rows put in the order such
      // that the elements in a column are stored contiguously 
      // linear memory.
      private DoubleComplexMatrix luFact_;

      private int rows_;
      private int upperBandwidth_;
      private int lowerBandwidth_;

      // Privately store the norm values that were used to compute the
      // condition number.
      private double oneNorm_;
      private double infNorm_;

      // Info variable is 0  if at factorization stage it determined
      // that matrix was not singular.
      // If info_ > 0 then matrix was exactly singular.
      // If info_ < 0 then there was a problem with computing the 
      // factorization.
      private int info_;
      // Pivot array
      private int[] ipvt_;

      // Logic that called Factor() method directly can avoid
      // computing norms.
      // In other situations norms are not needed and can be avoided
      // by passing in false to the estimateCond parameter.
      internal void Factor(DoubleComplexBandMatrix A, bool estimateCond)
      {
         // LU factorization here applies only to square matrices. The band layout assumes Rows
         // equals Cols.
         if ( A.Rows != A.Cols )
            throw new MatrixNotSquareException("Factor banded matrix.", 
               A.Rows, A.Cols);

         if (estimateCond)
         {
            oneNorm_ = MatrixFunctions.OneNorm( A );
            infNorm_ = MatrixFunctions.InfinityNorm( A );
         }
         else
         {
            // A value of -1 marks norms that were not computed. ConditionNumber passes the stored
            // norm through unchanged, so it depends on a factorization made with estimateCond
            // true.
            oneNorm_ = -1.0;
            infNorm_ = -1.0;
         }

         upperBandwidth_ = A.UpperBandwidth;
         lowerBandwidth_ = A.LowerBandwidth;
         rows_ = A.Rows;

         ipvt_ = new int[A.Rows];

         // Construct blas matrix to hold banded matrix in LU form.
         luFact_ = new DoubleComplexMatrix( 
            2*A.LowerBandwidth+A.UpperBandwidth+1, A.Cols );

         // Copy over matrix.
         Range selector = new Range(0,0);
         int row = A.LowerBandwidth;
			int d;

         // Upper diagonals go into storage rows LowerBandwidth .. LowerBandwidth+UpperBandwidth-1,
         // right-aligned, because superdiagonal k has no entries in its first k columns. Example:
         // with 5 columns, diagonal 2 has length 3 and fills columns 2..4.
         for( d = A.UpperBandwidth; d >= 1; --d )
         {
            DoubleComplexVector diag = A.Diagonal( d );

            // The selector ends at the last column, so the diagonal fills that row's rightmost
            // diag.Length entries.
            selector.Set( A.Cols-diag.Length, Position.End, 1 );
				luFact_.Row(row)[selector] = diag;
				++row;
         }

         // The main diagonal lands in storage row LowerBandwidth+UpperBandwidth, and subdiagonals
         // follow below it, left-aligned, since they end at the last row. The first LowerBandwidth
         // storage rows are left empty as room for fill-in from row interchanges.
         for( d = 0; d >= -A.LowerBandwidth; --d )
         {
				DoubleComplexVector diag = A.Diagonal( d );

            selector.Set( 0, diag.Length-1, 1 );
				luFact_.Row(row)[selector] = diag;
				++row;
         }
         
         // Only info_ records the outcome. A positive value makes IsSingular true, and Solve,
         // Inverse, Determinant and ConditionNumber all check that first.
         info_ = MatrixDotNetBlas.BandedFact( A.Rows, A.Cols,
            lowerBandwidth_, upperBandwidth_, 
				luFact_.DataBlock, luFact_.Rows, ipvt_ );
      }

      #endregion

       #region License

      // License checker field.
      // This field does not appear in the documentation.
      private static LicenseChecker license = new LicenseChecker();

      #endregion

   }
}
