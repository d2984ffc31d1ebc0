unsafe partial class Module1
{
    /// <summary>
    /// The shape is fixed, so resizing does nothing: a is returned unchanged, and nbRows, nbCols
    /// and func are neither checked nor stored.
    /// </summary>
    internal static Eigen.bii* ResizeMatrixView(Eigen.bii* a, long nbRows, long nbCols, Eigen.@internal.sa* func) {
      return a;
    }
    
    /// <summary>
    /// Reinterprets the pointer without copying, so the result addresses the same memory as a and
    /// writes through it change the original.
    /// </summary>
    internal static NativeRecord065* CastToRowView(Eigen.blo* a)
    {
        return ((NativeRecord065*)(a));
    }
    
    /// <summary>
    /// Identity helper that gives back the same address. Null goes through as null.
    /// </summary>
    internal static Eigen.bpz* PassThroughPointer(Eigen.bpz* a)
    {
      return a;
    }
    
    /// <summary>
    /// Fixed shape of three rows and one column. The argument is never dereferenced, so even null
    /// yields 3 here and 1 in the next getter.
    /// </summary>
    internal static long GetRowsAtCompileTime(Eigen.bmu* a)
    {
      return 3;
    }
    
    internal static long GetColsAtCompileTime(Eigen.bmu* a)
    {
      return 1;
    }
    
    /// <summary>
    /// Like the getters above, returns 3 rows by 1 column for every input, without reading the
    /// block.
    /// </summary>
    internal static long GetRowsOfBlock(Eigen.bqk* a)
    {
      return 3;
    }
    
    internal static long GetColsOfBlock(Eigen.bqk* a)
    {
      return 1;
    }
    
    /// <summary>
    /// Intentionally empty; calling it has no effect on any state.
    /// </summary>
    internal static void ReserveNothing()
    {
    }
    
    /// <summary>
    /// The row bound is a constant 3, matching the fixed row count used throughout this class.
    /// </summary>
    internal static long GetMaxRowsOfBlock(Eigen.bql* a)
    {
      return 3;
    }
    
    /// <summary>
    /// A vector of fixed length cannot change size here, so size is ignored and the same pointer
    /// comes back.
    /// </summary>
    internal static Eigen.bqm* ResizeByVectorSize(Eigen.bqm* a, int size)
    {
      return a;
    }
    
    internal static Eigen.bqn* ResizeByDimension(Eigen.bqn* a, long dim)
    {
      return a;
    }
    
    internal static Eigen.bqo* ResizeByDimensionTwo(Eigen.bqo* a, long dim)
    {
      return a;
    }
    
    /// <summary>
    /// Inner stride 1 means neighbouring coefficients sit next to each other in memory; the next
    /// getter reports 3 for the same type.
    /// </summary>
    internal static long GetInnerStrideOne(Eigen.blt* a)
    {
      return 1;
    }
    
    internal static long GetInnerStrideThree(Eigen.blt* a)
    {
      return 3;
    }
    
    internal static Eigen.bkz* ReturnArrayView(Eigen.bkz* a)
    {
      return a;
    }
    
    internal static Eigen.blz* ReturnSparseView(Eigen.blz* a)
    {
      return a;
    }
    
    /// <summary>
    /// Reports the square 3 by 3 shape of this part; GetMaxSizeNine below returns the matching 3 *
    /// 3 = 9 coefficients.
    /// </summary>
    internal static long GetRowsOfFixedPart(Eigen.bqp* a)
    {
      return 3;
    }
    
    internal static long GetColsOfFixedPart(Eigen.bqp* a)
    {
      return 3;
    }
    
    /// <summary>
    /// No reallocation happens. a_size, nbRows and nbCols are ignored, so a caller asking for
    /// anything other than 3 by 3 still gets the original storage.
    /// </summary>
    internal static Eigen.bqp* ResizeFixedPart(Eigen.bqp* a, long a_size, long nbRows, long nbCols)
    {
      return a;
    }
    
    internal static void ReleaseNothing()
    {
    }
    
    /// <summary>
    /// 9 is the coefficient count of a 3 by 3 storage, that is 3 rows times 3 columns.
    /// </summary>
    internal static long GetMaxSizeNine(Eigen.bqq* a)
    {
      return 9;
    }
    
    internal static Eigen.blc* ReturnDenseView(Eigen.blc* a)
    {
      return a;
    }
    
    /// <summary>
    /// Transposing a 3 by 3 shape keeps it 3 by 3, so both getters return the same value.
    /// </summary>
    internal static long GetRowsOfTransposePart(Eigen.bmy* a)
    {
      return 3;
    }
    
    internal static long GetColsOfTransposePart(Eigen.bmy* a)
    {
      return 3;
    }
    
    /// <summary>
    /// Writes a 64-bit zero into the first eight bytes of a, which leaves a null address in the
    /// handle slot, and returns a so calls can chain.
    /// </summary>
    internal static ValuePointer* ZeroOutLongHandle(ValuePointer* a)
    {
        *((long*)(a)) = 0;
        return a;
    }
    
    /// <summary>
    /// Reinterprets a as a matrix handle without copying; both pointers refer to the same bytes.
    /// </summary>
    internal static Eigen.bma* CastToMatrixHandle(Eigen.bqs* a)
    {
      return ((Eigen.bma*)(a));
    }
    
    /// <summary>
    /// Constant outer strides: 2 here and 3 in the next getter, whatever the argument points to.
    /// </summary>
    internal static long GetOuterStrideTwo(Eigen.bna* a)
    {
      return 2;
    }
    
    internal static long GetOuterStrideThree(Eigen.bna* a)
    {
      return 3;
    }
    
    /// <summary>
    /// Source comes first and destination second here, the reverse of AssignBlockFromMatrix. The
    /// work is delegated to abli with the destination cast to its internal type, and b is returned.
    /// </summary>
    internal static NativeRecord045* AssignBlockFromOperand(Eigen.bog* a, NativeRecord045* b, long startRow, long startCol, long blockRows, long blockCols)
    {
      // The four block arguments pass through unchanged, so any range checks are left to abli.
      abli((Eigen.@internal.buu*)(b), ((Eigen.bmc*)(a)), startRow, startCol, blockRows, blockCols);
      return b;
    }
    
    /// <summary>
    /// Empty body; calling it changes nothing.
    /// </summary>
    internal static void ResetEmptyState()
    {
    }
    
    /// <summary>
    /// Source a, destination b. Row index i is handed unchanged to abll, and b is returned.
    /// </summary>
    internal static NativeRecord044* AssignRowFromVector(Eigen.vq* a, NativeRecord044* b, long i)
    {
      abll((Eigen.@internal.bux*)(b), ((Eigen.tq*)(a)), i);
      return b;
    }
    
    /// <summary>
    /// The start row is 2 - n, so the segment always ends at row 1. For n = 2 it starts at row 0
    /// and covers rows 0 and 1. For n = 1 it starts at row 1 and covers only that row. The column
    /// start is 0 and the width is 1.
    /// </summary>
    internal static Eigen.bqy* AssignVectorSegment(Eigen.bou* a, Eigen.bqy* b, long n)
    {
        abmg(((Eigen.@internal.bvm*)(b)), ((Eigen.bnb*)(a)), (2 - n), 0, n, 1);
        return b;
    }
    
    /// <summary>
    /// Constant index getters: 1 here and 3 below, independent of the argument.
    /// </summary>
    internal static long GetRowIndexOne(Eigen.bnx* a)
    {
      return 1;
    }
    
    internal static long GetRowIndexThree(Eigen.bnx* a)
    {
      return 3;
    }
    
    /// <summary>
    /// Like the other resize helpers, the sizes are not used and a is returned as is.
    /// </summary>
    internal static Eigen.bnx* ResizeByCountAndDims(Eigen.bnx* a, long a_size, long nbRows, long nbCols)
    {
      return a;
    }
    
    internal static long GetFlagsThree(Eigen.bqz* a)
    {
      return 3;
    }
    
    /// <summary>
    /// The attribute marshals the result as a single byte. The body returns false for all inputs,
    /// so callers always see the coefficients as not matching.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryCompareCoefficients(Eigen.@internal.bra* a, Eigen.bme* lhs, Eigen.bmc* rhs)
    {
      return false;
    }
    
    /// <summary>
    /// Nested part shape is fixed at 3 rows by 1 column.
    /// </summary>
    internal static long GetRowsOfNestedPart(Eigen.brb* a)
    {
      return 3;
    }
    
    internal static long GetColsOfNestedPart(Eigen.brb* a)
    {
      return 1;
    }
    
    /// <summary>
    /// The cast helpers below only change the pointer's static type. No data moves and the address
    /// stays the same.
    /// </summary>
    internal static NativeRecord064* CastToPlainView(Eigen.brc* a)
    {
      return ((NativeRecord064*)(a));
    }
    
    internal static NativeRecord030* CastToDiagonalView(Eigen.brd* a)
    {
      return ((NativeRecord030*)(a));
    }
    
    internal static Eigen.bmg* CastToTriangularView(Eigen.brf* a)
    {
      return ((Eigen.bmg*)(a));
    }
    
    internal static Eigen.bmh* CastToSelfAdjointView(Eigen.brg* a)
    {
      return ((Eigen.bmh*)(a));
    }
    
    /// <summary>
    /// Returns true whatever the arguments, so any check that depends on this result always passes.
    /// precision is never dereferenced.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CheckBoundsAndPrecision(Eigen.tq* matrix, Eigen.bme* other, long rows, long cols, double* precision)
    {
      return true;
    }
    
    /// <summary>
    /// Hands the start and length of the segment unchanged to wkl, with the destination b first,
    /// then returns b.
    /// </summary>
    internal static Eigen.tv* AssignSegmentFromView(Eigen.tu* a, Eigen.tv* b, long start, long n)
    {
      Module1.wkl(((Eigen.tv*)(b)), ((NativeRecord035*)(a)), start, n);
      return b;
    }

    /// <summary>
    /// Same pattern as above, delegating to wkj with destination b and source a.
    /// </summary>
    internal static Eigen.tf* AssignSegmentFromRange(Eigen.rx* a, Eigen.tf* b, long start, long n)
    {
      Module1.wkj(((Eigen.tf*)(b)), ((NativeRecord034*)(a)), start, n);
      return b;
    }

    /// <summary>
    /// Reads the first eight bytes at x as a double; x must point to at least eight readable bytes.
    /// </summary>
    internal static double ReadDoubleValue(EncodingView* x)
    {
      return *((double*)(x));
    }

    /// <summary>
    /// The destination is first sized by vxd with 9, 3 and 3, that is 3 * 3 coefficients in 3 rows
    /// and 3 columns, and only then filled by acuu. Calling acuu first would write into storage of
    /// whatever shape dst had before.
    /// </summary>
    internal static ShapeInfo* AssignTransposeProduct(ShapeInfo* dst, PairView* other)
    {
        Module1.vxd(((Eigen.ht*)(dst)), 9, 3, 3);
        Module1.acuu(dst, other);
        return dst;
    }

    /// <summary>
    /// Computes ceil(-log10(2.220446049250313e-16)). log10 of that value is about -15.65, negating
    /// gives 15.65, and rounding up yields 16.
    /// </summary>
    internal static int ComputeEpsilonDigits()
    {
        return ((int)(System.Math.Ceiling((-(System.Math.Log(2.220446049250313e-16) / System.Math.Log(10))))));
    }

    /// <summary>
    /// Same expression as ComputeEpsilonDigits, so it also returns 16.
    /// </summary>
    internal static int ComputeEpsilonDigitsAlt()
    {
        return ((int)(System.Math.Ceiling((-(System.Math.Log(2.220446049250313e-16) / System.Math.Log(10))))));
    }

    /// <summary>
    /// Forwards to absm, with a reinterpreted as the destination type and b as the source view.
    /// </summary>
    internal static void AssignFromOther(PairView* a, PairView* b)
    {
        Module1.absm(((Eigen.qo*)(a)), ((SlotView*)(b)));
    }

    internal static Eigen.nw* CastToSolverView(SlotView* a)
    {
        return ((Eigen.nw*)(a));
    }

    /// <summary>
    /// Stores a 64-bit zero in the handle. ReadPointerHandle on the same handle afterwards returns
    /// null.
    /// </summary>
    internal static NodeCursorB* ZeroOutPointerHandle(NodeCursorB* a)
    {
        *((long*)(a)) = 0;
        return a;
    }

    /// <summary>
    /// Treats the first eight bytes of a as an address and returns it as a TreeNode pointer, so the
    /// value must come from an earlier pointer store or from zeroing.
    /// </summary>
    internal static TreeNode* ReadPointerHandle(NodeCursorB* a)
    {
        return ((TreeNode*)(*((long*)(a))));
    }

    internal static Eigen.bpu* ReturnSameBlock(Eigen.bpu* a)
    {
      return a;
    }

    /// <summary>
    /// Empty body, kept as a no-op.
    /// </summary>
    internal static void ReleaseHandleState()
    {
    }

    internal static Eigen.bhc* ReturnSameHeader(Eigen.bhc* a)
    {
      return a;
    }

    /// <summary>
    /// Dereferences a as a 64-bit slot and turns the value into an EncodingView address, without
    /// copying the pointed-to data.
    /// </summary>
    internal static EncodingView* ReadPointerAsRef(ReleasableOwner* a)
    {
      return ((EncodingView*)(*((long*)(a))));
    }

    /// <summary>
    /// The solver part has a fixed shape of 3 rows by 1 column.
    /// </summary>
    internal static long GetRowsOfSolverPart(Eigen.bkr* a)
    {
      return 3;
    }

    internal static long GetColsOfSolverPart(Eigen.bkr* a)
    {
      return 1;
    }

    internal static Eigen.bks* ReturnSameSolverPart(Eigen.bks* a)
    {
      return a;
    }

    internal static Eigen.bsh* ReturnSameSelector(Eigen.bsh* a)
    {
      return a;
    }

    /// <summary>
    /// The permutation part reports 3 by 1, the same as GetRowsOfBlock.
    /// </summary>
    internal static long GetRowsOfPermutation(Eigen.bql* a)
    {
      return 3;
    }

    internal static long GetColsOfPermutation(Eigen.bql* a)
    {
      return 1;
    }

    /// <summary>
    /// Constant shape with no argument: 3 rows, then 1 column in the next method.
    /// </summary>
    internal static long GetRowsConstant()
    {
      return 3;
    }

    internal static long GetColsConstant()
    {
      return 1;
    }

    /// <summary>
    /// Reinterpretation only; the EncodingView aliases the memory of a.
    /// </summary>
    internal static EncodingView* CastToPointerView(Eigen.bsi* a)
    {
      return ((EncodingView*)(a));
    }

    /// <summary>
    /// The dimension request is ignored and a is returned.
    /// </summary>
    internal static Eigen.bsj* ResizeByDimensionThree(Eigen.bsj* a, long dim)
    {
      return a;
    }

    internal static Eigen.bsk* ResizeByCountAndSize(Eigen.bsk* a, long a_size, long nbRows, long nbCols)
    {
      return a;
    }

    /// <summary>
    /// The empty Reset and Clear methods here do nothing when called.
    /// </summary>
    internal static void ResetSizedState()
    {
    }

    internal static Eigen.bsl* ResizeBySizeAndDims(Eigen.bsl* a, long a_size, long nbRows, long nbCols)
    {
      return a;
    }

    internal static void ClearSizedState()
    {
    }

    /// <summary>
    /// Returns 1 without reading a.
    /// </summary>
    internal static long GetIndexOne(Eigen.bjz* a)
    {
      return 1;
    }

    internal static Eigen.bqa* ReturnSameRange(Eigen.bqa* a)
    {
      return a;
    }

    internal static Eigen.bqp* ReturnSameFixedPart(Eigen.bqp* a)
    {
      return a;
    }

    internal static Eigen.bsm* ReturnSameIterator(Eigen.bsm* a)
    {
      return a;
    }

    /// <summary>
    /// Maximum size of 3 for this type; the Alt variant returns the same value.
    /// </summary>
    internal static long GetMaxSizeThree(Eigen.bqq* a)
    {
      return 3;
    }

    internal static long GetMaxSizeThreeAlt(Eigen.bqq* a)
    {
      return 3;
    }

    /// <summary>
    /// Nothing is initialized. size, rows and cols are ignored and the same pointer comes back.
    /// </summary>
    internal static Eigen.bsn* InitSizedView(Eigen.bsn* a, long size, long rows, long cols)
    {
      return a;
    }

    internal static long GetSizeConstantThree()
    {
      return 3;
    }

    internal static long GetSizeConstantThreeAlt()
    {
      return 3;
    }

    /// <summary>
    /// The view's address doubles as the address of its first coefficient, so the coefficient
    /// storage must start at offset zero of the view.
    /// </summary>
    internal static double* GetDataPointer(Eigen.bsn* a)
    {
      return ((double*)(a));
    }

    internal static Eigen.bso* ReturnSameEvaluator(Eigen.bso* a)
    {
      return a;
    }

    /// <summary>
    /// Storage part is 3 by 3.
    /// </summary>
    internal static long GetRowsOfStoragePart(Eigen.bjw* a)
    {
      return 3;
    }

    internal static long GetColsOfStoragePart(Eigen.bjw* a)
    {
      return 3;
    }

    internal static Eigen.bmc* CastToMatrixBase(Eigen.bsp* a)
    {
      return ((Eigen.bmc*)(a));
    }

    /// <summary>
    /// Constants 2 and 3 returned without any input.
    /// </summary>
    internal static long GetSizeConstantTwo()
    {
      return 2;
    }

    internal static long GetSizeConstantThreeB()
    {
      return 3;
    }

    internal static Eigen.bnb* CastToBlockView(Eigen.bsq* a)
    {
      return ((Eigen.bnb*)(a));
    }

    /// <summary>
    /// Stride of 2 for this block type, whatever a holds.
    /// </summary>
    internal static long GetStrideTwo(Eigen.bsq* a)
    {
      return 2;
    }

    /// <summary>
    /// Treats a's own address as the address of its first double; nothing is copied.
    /// </summary>
    internal static double* GetRawDataPointer(Eigen.boj* a)
    {
      return ((double*)(a));
    }

    internal static Eigen.bnd* CastToTransposeView(Eigen.bnc* a)
    {
      return ((Eigen.bnd*)(a));
    }

    /// <summary>
    /// Source a comes first and destination b second. The call goes to abml, and b is returned for
    /// chaining.
    /// </summary>
    internal static NativeRecord052* AssignOuterBlock(Eigen.bow* a, NativeRecord052* b, long startRow, long startCol, long blockRows, long blockCols)
    {
        abml(((Eigen.@internal.bvp*)(b)), ((Eigen.bnd*)(a)), startRow, startCol, blockRows, blockCols);
        return b;
    }

    internal static long GetIndexOneAlt(Eigen.bqz* a)
    {
      return 1;
    }

    internal static long GetIndexThreeAlt(Eigen.bqz* a)
    {
      return 3;
    }

    /// <summary>
    /// Fixed-size storage: the size arguments are not used and a is returned.
    /// </summary>
    internal static Eigen.boq* ResizeByTripleDims(Eigen.boq* a, long size, long rows, long cols)
    {
      return a;
    }

    internal static long GetIndexConstantOne()
    {
      return 1;
    }

    internal static long GetIndexConstantThree()
    {
      return 3;
    }

    internal static double* GetDataPointerAlt(Eigen.boq* a)
    {
      return ((double*)(a));
    }

    /// <summary>
    /// The map part has a fixed shape of 3 by 1.
    /// </summary>
    internal static long GetRowsOfMapPart(Record16Item115* a)
    {
      return 3;
    }

    internal static long GetColsOfMapPart(Record16Item115* a)
    {
      return 1;
    }

    internal static NativeRecord059* CastToLinearView(Eigen.brb* a)
    {
      return ((NativeRecord059*)(a));
    }

    internal static Eigen.bss* ReturnSameDiagonal(Eigen.bss* a)
    {
      return a;
    }

    /// <summary>
    /// Destination a comes first here. Unlike AssignBlockFromOperand, xpr is already the expression
    /// type, so only the destination is cast before the call to abli.
    /// </summary>
    internal static NativeRecord045* AssignBlockFromMatrix(NativeRecord045* a, Eigen.bmc* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abli(((Eigen.@internal.buu*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static NativeRecord045* CastToCoefficientView(Eigen.bst* a)
    {
      return ((NativeRecord045*)(a));
    }

    /// <summary>
    /// Destination-first counterpart of AssignRowFromVector; the index i is not range-checked in
    /// this method.
    /// </summary>
    internal static NativeRecord044* AssignRowFromMatrix(NativeRecord044* a, Eigen.tq* xpr, long i)
    {
        abll(((Eigen.@internal.bux*)(a)), xpr, i);
        return a;
    }

    /// <summary>
    /// General form of AssignVectorSegment: the caller picks the start row, the column is fixed at
    /// 0 and the width at 1.
    /// </summary>
    internal static Eigen.bqy* AssignVectorFromBlock(Eigen.bqy* a, Eigen.bnb* vector, long start, long size)
    {
        abmg(((Eigen.@internal.bvm*)(a)), vector, start, 0, size, 1);
        return a;
    }

    /// <summary>
    /// Delegates column i of xpr to abln and returns the destination a.
    /// </summary>
    internal static NativeRecord063* AssignColumnFromMatrix(NativeRecord063* a, PairView* xpr, long i)
    {
        abln(((Eigen.@internal.buz*)(a)), xpr, i);
        return a;
    }

    internal static Eigen.brm* CastToReverseView(Eigen.bsw* a)
    {
      return ((Eigen.brm*)(a));
    }

    /// <summary>
    /// Copies one double from other into the first eight bytes of a, then returns a.
    /// </summary>
    internal static Eigen.@internal.bsx* AssignDoubleValue(Eigen.@internal.bsx* a, double* other)
    {
        *((double*)(a)) = *(other);
        return a;
    }

    /// <summary>
    /// Destination a and source xpr go to ablr together with the block corner and extent,
    /// unchanged.
    /// </summary>
    internal static NativeRecord033* AssignBlockFromFrame(NativeRecord033* a, ShapeInfo* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        ablr(((Eigen.@internal.bvd*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.bti* ReturnSameWrapper(Eigen.bti* a)
    {
      return a;
    }

    internal static Eigen.btj* ReturnSameAdapter(Eigen.btj* a)
    {
      return a;
    }

    /// <summary>
    /// The helper part has 3 rows, regardless of the argument.
    /// </summary>
    internal static long GetRowsOfHelperPart(Eigen.bkp* a)
    {
      return 3;
    }

    internal static Eigen.btk* ReturnSameHelper(Eigen.btk* a)
    {
      return a;
    }

    internal static Eigen.blr* CastToUnaryView(Eigen.bql* a)
    {
      return ((Eigen.blr*)(a));
    }

    /// <summary>
    /// Resize request ignored; a is returned unchanged.
    /// </summary>
    internal static Eigen.btm* ResizeByDimensionFour(Eigen.btm* a, long a_size, long nbRows, long nbCols)
    {
      return a;
    }

    /// <summary>
    /// Empty; calling it has no effect.
    /// </summary>
    internal static void ResetHelperState()
    {
    }

    internal static Eigen.btn* ReturnSameInner(Eigen.btn* a)
    {
      return a;
    }

    internal static Eigen.bto* ResizeByTripleDimsAlt(Eigen.bto* a, long size, long rows, long cols)
    {
      return a;
    }

    internal static Eigen.btp* ReturnSameOuter(Eigen.btp* a)
    {
      return a;
    }

    internal static Eigen.btq* ResizeByTripleDimsTwo(Eigen.btq* a, long size, long rows, long cols)
    {
      return a;
    }

    internal static Eigen.btr* ReturnSameCore(Eigen.btr* a)
    {
      return a;
    }

    internal static Eigen.blz* CastToSparseBase(Eigen.bqq* a)
    {
      return ((Eigen.blz*)(a));
    }

    internal static Eigen.bsn* ReturnSameView(Eigen.bsn* a)
    {
      return a;
    }

    internal static Eigen.@internal.bts* ReturnSameStorage(Eigen.@internal.bts* a)
    {
      return a;
    }

    /// <summary>
    /// Outer strides of 2 and 1 for this block type, both constant.
    /// </summary>
    internal static long GetOuterStrideTwoAlt(Eigen.bsq* a)
    {
      return 2;
    }

    internal static long GetOuterStrideOneAlt(Eigen.bsq* a)
    {
      return 1;
    }

    internal static Eigen.bnd* CastToCompositeView(Eigen.btt* a)
    {
      return ((Eigen.bnd*)(a));
    }

    internal static Eigen.bls* CastToSolverHandle(Eigen.bqz* a)
    {
      return ((Eigen.bls*)(a));
    }

    internal static Eigen.bpw* ReturnSameCache(Eigen.bpw* a)
    {
      return a;
    }

    internal static Eigen.btv* ReturnSameTraits(Eigen.btv* a)
    {
      return a;
    }

    internal static Eigen.btw* ReturnSameFunctor(Eigen.btw* a)
    {
      return a;
    }

    internal static Eigen.btx* ReturnSameVisitor(Eigen.btx* a)
    {
      return a;
    }

    /// <summary>
    /// Same delegation as AssignBlockFromMatrix, but for a different destination record type, which
    /// is cast to the type abli expects.
    /// </summary>
    internal static NativeRecord133* AssignBlockFromExpression(NativeRecord133* a, Eigen.bmc* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abli(((Eigen.@internal.buu*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.btz* ReturnSameSpan(Eigen.btz* a)
    {
      return a;
    }

    internal static Eigen.bua* ReturnSameFactor(Eigen.bua* a)
    {
      return a;
    }

    /// <summary>
    /// Row assignment for another record type through abll, destination first.
    /// </summary>
    internal static NativeRecord132* AssignRowFromExpression(NativeRecord132* a, Eigen.tq* xpr, long i)
    {
        abll(((Eigen.@internal.bux*)(a)), xpr, i);
        return a;
    }

    /// <summary>
    /// Block assignment through abmg with every coordinate given by the caller, unlike
    /// AssignVectorSegment, which derives them.
    /// </summary>
    internal static NativeRecord042* AssignSliceFromExpression(NativeRecord042* a, Eigen.bnb* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abmg(((Eigen.@internal.bvm*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.bud* AssignColumnFromExpression(Eigen.bud* a, PairView* xpr, long i)
    {
        abln(((Eigen.@internal.buz*)(a)), xpr, i);
        return a;
    }

    internal static Eigen.brn* ReturnSameMapper(Eigen.brn* a)
    {
      return a;
    }

    /// <summary>
    /// Copies the double stored in other into a. Source and destination may be the same slot, since
    /// only one value moves.
    /// </summary>
    internal static Eigen.@internal.bsx* AssignDoubleFromSlot(Eigen.@internal.bsx* a, Eigen.@internal.bsx* other)
    {
        *((double*)(a)) = *(((double*)(other)));
        return a;
    }

    internal static Eigen.bue* ReturnSameKernel(Eigen.bue* a)
    {
      return a;
    }

    internal static Eigen.buf* ReturnSameSolver(Eigen.buf* a)
    {
      return a;
    }

    /// <summary>
    /// Frame assignment through ablr; returns a so calls can chain.
    /// </summary>
    internal static NativeRecord121* AssignFrameFromExpression(NativeRecord121* a, ShapeInfo* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        ablr(((Eigen.@internal.bvd*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.buh* ReturnSameAccessor(Eigen.buh* a)
    {
      return a;
    }

    /// <summary>
    /// Destination-first counterpart of AssignOuterBlock.
    /// </summary>
    internal static NativeRecord052* AssignOuterFromExpression(NativeRecord052* a, Eigen.bnd* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abml(((Eigen.@internal.bvp*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.buj* ReturnSameReducer(Eigen.buj* a)
    {
      return a;
    }

    internal static Eigen.buk* ReturnSameCollector(Eigen.buk* a)
    {
      return a;
    }

    /// <summary>
    /// The sizes are ignored and a is returned.
    /// </summary>
    internal static Eigen.bul* ResizeByTripleDimsThree(Eigen.bul* a, long size, long rows, long cols)
    {
      return a;
    }

    internal static Eigen.bum* ReturnSameScanner(Eigen.bum* a)
    {
      return a;
    }

    internal static Eigen.@internal.bun* ReturnSameSplitter(Eigen.@internal.bun* a)
    {
      return a;
    }

    internal static Eigen.buo* ReturnSameJoiner(Eigen.buo* a)
    {
      return a;
    }

    internal static Eigen.@internal.bup* ReturnSameMerger(Eigen.@internal.bup* a)
    {
      return a;
    }

    /// <summary>
    /// Outer strides 2 and 1, fixed for this type.
    /// </summary>
    internal static long GetOuterStrideTwoB(Eigen.bns* a)
    {
      return 2;
    }

    internal static long GetOuterStrideOneB(Eigen.bns* a)
    {
      return 1;
    }

    internal static Eigen.bnb* CastToBlockBase(Eigen.bsq* a)
    {
      return ((Eigen.bnb*)(a));
    }

    internal static Eigen.bur* ReturnSameSwitcher(Eigen.bur* a)
    {
      return a;
    }

    internal static Eigen.bus* ReturnSameSequencer(Eigen.bus* a)
    {
      return a;
    }

    internal static Eigen.but* ReturnSameIndexer(Eigen.but* a)
    {
      return a;
    }

    internal static Eigen.buv* ReturnSameBuffer(Eigen.buv* a)
    {
      return a;
    }

    internal static Eigen.buw* ReturnSameCursor(Eigen.buw* a)
    {
      return a;
    }

    /// <summary>
    /// Routes through abmg like AssignSliceFromExpression, for a different destination record.
    /// </summary>
    internal static NativeRecord130* AssignBlockFromPlainExpression(NativeRecord130* a, Eigen.bnb* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abmg(((Eigen.@internal.bvm*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.bva* ReturnSameLoader(Eigen.bva* a)
    {
      return a;
    }

    internal static Eigen.bvb* ReturnSameWriter(Eigen.bvb* a)
    {
      return a;
    }

    internal static Eigen.bvc* ReturnSameReader(Eigen.bvc* a)
    {
      return a;
    }

    internal static Eigen.bve* ReturnSameTracker(Eigen.bve* a)
    {
      return a;
    }

    /// <summary>
    /// Same as AssignOuterFromExpression, with a different destination type cast for abml.
    /// </summary>
    internal static Eigen.bvf* AssignOuterFromPlainExpression(Eigen.bvf* a, Eigen.bnd* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
    {
        abml(((Eigen.@internal.bvp*)(a)), xpr, a_startRow, a_startCol, blockRows, blockCols);
        return a;
    }

    internal static Eigen.bvg* ReturnSameCounter(Eigen.bvg* a)
    {
      return a;
    }

    internal static Eigen.bvh* ReturnSameTimer(Eigen.bvh* a)
    {
      return a;
    }

    internal static Eigen.@internal.bvi* ReturnSameGuard(Eigen.@internal.bvi* a)
    {
      return a;
    }

    /// <summary>
    /// Constant strides 2 and 1, available without any argument.
    /// </summary>
    internal static long GetOuterStrideTwoC()
    {
      return 2;
    }

    internal static long GetOuterStrideOneC()
    {
      return 1;
    }

    /// <summary>
    /// Stores the address in dataPtr as a 64-bit value in the first eight bytes of a, so the record
    /// becomes a view onto the caller's doubles; that buffer must outlive the record. nbRows and
    /// nbCols are not written by this method.
    /// </summary>
    internal static Record16Item125* BindDataToVectorA(Record16Item125* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    /// <summary>
    /// Same binding as BindDataToVectorA for another record type: only the data address is stored.
    /// </summary>
    internal static Record16Item093* BindDataToVectorB(Record16Item093* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    internal static Record16Item123* BindDataToVectorC(Record16Item123* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    /// <summary>
    /// Inner strides 1 and 4 for this type, both fixed.
    /// </summary>
    internal static long GetInnerStrideOneB(Eigen.hk* a)
    {
      return 1;
    }

    internal static long GetInnerStrideFour(Eigen.hk* a)
    {
      return 4;
    }

    /// <summary>
    /// Row strides 1 and 2, returned without reading a.
    /// </summary>
    internal static long GetRowStrideOne(Eigen.bmc* a)
    {
      return 1;
    }

    internal static long GetRowStrideTwo(Eigen.bmc* a)
    {
      return 2;
    }

    /// <summary>
    /// The view's own address is returned as a pointer to doubles.
    /// </summary>
    internal static double* GetRawDataPointerAlt(Eigen.bnr* a)
    {
      return ((double*)(a));
    }

    /// <summary>
    /// Binds a data pointer the same way as the other BindDataToVector methods; the dimensions are
    /// not kept.
    /// </summary>
    internal static Record16Item124* BindDataToVectorD(Record16Item124* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    /// <summary>
    /// Empty; calling it leaves the record untouched.
    /// </summary>
    internal static void ResetBindingState(Record24Item094* a)
    {
    }

    internal static Eigen.brh* ReturnSameBinder(Eigen.brh* a)
    {
      return a;
    }

    internal static Record16Item092* BindDataToVectorE(Record16Item092* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    internal static Record16Item122* BindDataToVectorF(Record16Item122* a, double* dataPtr, long nbRows, long nbCols)
    {
        *((long*)(a)) = ((long)(dataPtr));
      return a;
    }

    /// <summary>
    /// A constant inner stride of 4.
    /// </summary>
    internal static long GetInnerStrideFourAlt(Eigen.mj* a)
    {
      return 4;
    }

    internal static long GetOuterStrideTwoD(Eigen.bog* a)
    {
      return 2;
    }

    /// <summary>
    /// Binding row counts 1 and 2, then column counts 1 and 3 for the next type.
    /// </summary>
    internal static long GetRowsOfBindingOne(Eigen.bnb* a)
    {
      return 1;
    }

    internal static long GetRowsOfBindingTwo(Eigen.bnb* a)
    {
      return 2;
    }

    internal static long GetColsOfBindingOne(Eigen.bnd* a)
    {
      return 1;
    }

    internal static long GetColsOfBindingThree(Eigen.bnd* a)
    {
      return 3;
    }

    internal static long GetSizeConstantThreeC()
    {
      return 3;
    }

    internal static long GetSizeConstantTwoB()
    {
      return 2;
    }

    internal static double* GetRawDataPointerB(Eigen.bol* a)
    {
      return ((double*)(a));
    }

    /// <summary>
    /// The empty Reset methods in this stretch take a record pointer but neither read nor write it.
    /// </summary>
    internal static void ResetBoundState(Record16Item124* a)
    {
    }

    internal static Eigen.bps* ReturnSameBound(Eigen.bps* a)
    {
      return a;
    }

    internal static Eigen.bvw* ReturnSameRebinder(Eigen.bvw* a)
    {
      return a;
    }

    internal static void ResetRebindState(Record16Item092* a)
    {
    }

    internal static Eigen.bvx* ReturnSameRelay(Eigen.bvx* a)
    {
      return a;
    }

    internal static void ResetRelayState(Record16Item122* a)
    {
    }

    internal static Eigen.bvz* ReturnSameProbe(Eigen.bvz* a)
    {
      return a;
    }

    internal static void ResetProbeState(Record24Item071* a)
    {
    }

    internal static Eigen.bwc* ReturnSameGauge(Eigen.bwc* a)
    {
      return a;
    }

    internal static void ResetGaugeState(Record24Item105* a)
    {
    }

    internal static Eigen.bwd* ReturnSameMeter(Eigen.bwd* a)
    {
      return a;
    }

    /// <summary>
    /// Inner strides 4, 1 and 4 for this type, all constant.
    /// </summary>
    internal static long GetInnerStrideFourB(Eigen.iy* a)
    {
      return 4;
    }

    internal static long GetInnerStrideOneC2(Eigen.iy* a)
    {
      return 1;
    }

    internal static long GetInnerStrideFourC(Eigen.iy* a)
    {
      return 4;
    }

    /// <summary>
    /// Row strides 2, 3 and 6 for this type; 6 equals 2 * 3.
    /// </summary>
    internal static long GetRowStrideTwoB(Eigen.bsp* a)
    {
      return 2;
    }

    internal static long GetRowStrideThree(Eigen.bsp* a)
    {
      return 3;
    }

    internal static long GetRowStrideSix(Eigen.bsp* a)
    {
      return 6;
    }

    /// <summary>
    /// Outer strides 2 and 3 for two different block types.
    /// </summary>
    internal static long GetOuterStrideTwoE(Eigen.bou* a)
    {
      return 2;
    }

    internal static long GetOuterStrideThreeB(Eigen.bow* a)
    {
      return 3;
    }

    internal static Eigen.bwg* ReturnSameSlicer(Eigen.bwg* a)
    {
      return a;
    }

    internal static Eigen.bwh* ReturnSameDicer(Eigen.bwh* a)
    {
      return a;
    }

    internal static void ResetDicerState(Record24Item088* a)
    {
    }

    internal static Eigen.bwi* ReturnSameStriper(Eigen.bwi* a)
    {
      return a;
    }

    internal static Eigen.bwj* ReturnSameTiler(Eigen.bwj* a)
    {
      return a;
    }

    internal static Eigen.bwk* ReturnSameWindower(Eigen.bwk* a)
    {
      return a;
    }

    internal static Eigen.bwl* ReturnSameFramer(Eigen.bwl* a)
    {
      return a;
    }

    /// <summary>
    /// Row counts 3, 2 and 6 for the frame type, each fixed.
    /// </summary>
    internal static long GetRowsOfFrame(Eigen.btt* a)
    {
      return 3;
    }

    internal static long GetRowsOfFrameTwo(Eigen.btt* a)
    {
      return 2;
    }

    internal static long GetRowsOfFrameSix(Eigen.btt* a)
    {
      return 6;
    }

    internal static Eigen.bwm* ReturnSameLayer(Eigen.bwm* a)
    {
      return a;
    }

    /// <summary>
    /// The layer type reports 3 and 2 rows from two separate getters.
    /// </summary>
    internal static long GetRowsOfLayerThree(Eigen.bnt* a)
    {
      return 3;
    }

    internal static long GetRowsOfLayerTwo(Eigen.bnt* a)
    {
      return 2;
    }

    /// <summary>
    /// x and y are never read or written; a is returned unchanged.
    /// </summary>
    internal static PairView* ReturnSameTwoKeys(PairView* a, long* x, long* y)
    {
      return a;
    }

    /// <summary>
    /// aizd runs on b while b still holds its previous contents. Only after that is a's address
    /// written into b's first eight bytes, so swapping the two steps would hand aizd the new value
    /// instead of the old one.
    /// </summary>
    internal static Eigen.bwp* AssignFromCleHandle(Eigen.bnq* a, Eigen.bwp* b)
    {
        Module1.aizd(((Eigen.cle*)(b)));
        *((long*)(b)) = ((long)(a));
        return b;
    }

    /// <summary>
    /// Stores a's address in b's first eight bytes; b's previous contents are overwritten without
    /// any further step.
    /// </summary>
    internal static Eigen.bwq* AssignFromNwHandle(Eigen.nw* a, Eigen.bwq* b)
    {
        *((long*)(b)) = ((long)(a));
        return b;
    }

    internal static NodeHeadRef* ReturnSameArgHolder(NodeHeadRef* _Arg)
    {
        return _Arg;
    }

    internal static NodeIterator* ReturnSameArgWrapper(NodeIterator* _Arg)
    {
        return _Arg;
    }

    internal static bool* ReturnSameBoolArg(bool* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads coefficients (2,0), then (1,0), then (0,0) through acfc and returns v0 + (v1 + v2).
    /// For coefficients 1, 2 and 3 in rows 0 to 2, the result is 1 + (2 + 3) = 6.
    /// </summary>
    internal static double ComputeTripleSum(Eigen.bos* a, Eigen.@internal.xx* func)
    {
        double result1;
        double result2 = acfc(((Eigen.blj*)(a)), 2, 0);
        result1 = acfc(((Eigen.blj*)(a)), 1, 0);
      return (acfc(((Eigen.blj*)(a)), 0, 0) + (result1 + result2));
    }

    /// <summary>
    /// Passes the half-open range [_First, _Last) and the value 0 to acmm.
    /// </summary>
    internal static void FillRangeWithZero(double* _First, double* _Last)
    {
        Module1.acmm(_First, _Last, 0);
    }

    internal static void AssignFromMtHandle(Eigen.@internal.bmt* a, ShapeInfo* dst)
    {
        Module1.acmn(((Eigen.@internal.bkl*)(a)), dst);
    }

    /// <summary>
    /// Returns whatever abwj computes for a and other, without any further processing.
    /// </summary>
    internal static double ComputeAbsDifference(Eigen.ug* a, Eigen.wx* other)
    {
      return Module1.abwj(a, other);
    }

    internal static Eigen.bwv* AssignFromMqHandle(Eigen.mq* a, Eigen.bwv* b)
    {
        *((long*)(b)) = ((long)(a));
        return b;
    }

    /// <summary>
    /// The product nbRows * nbCols must fit in a long. For nbCols = 4, long.MaxValue / 4 is
    /// 2305843009213693951, and any nbRows above that leads to uwz. A zero in either dimension
    /// skips the test, which also avoids dividing by zero.
    /// </summary>
    internal static void CheckDimsAndAllocate(Eigen.bgo* a, long nbRows, long nbCols, long* unused)
    {
        if ((((nbRows != 0) 
                    && (nbCols != 0)) 
                    && (nbRows > (long.MaxValue / nbCols))))
            Module1.uwz();
        if ((((nbRows != 0) 
                    && (nbCols != 0)) 
                    && (nbRows > (long.MaxValue / nbCols))))
            Module1.uwz();
        // Once the checks pass, abxl receives the coefficient count together with the row and
        // column counts. For 3 by 3 that is 9, 3 and 3.
        Module1.abxl(((ReleasableOwner*)(a)), (nbRows * nbCols), nbRows, nbCols);
    }

    /// <summary>
    /// This is a relative test of x against y, not a symmetric one: it holds when |x| &lt;= |y| *
    /// prec. For x = 1e-10, y = 1 and prec = 1e-9 the result is true. For y = 0 and a finite prec,
    /// only x = 0 passes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsApproximatelyEqual(double* x, double* y, double* prec)
    {
      return (System.Math.Abs(*(x)) <= (System.Math.Abs(*(y)) * *(prec)));
    }

    internal static void AssignFromMvHandle(Eigen.@internal.bmv* a, Eigen.fa* dst)
    {
        Module1.acmz(((Eigen.@internal.bkt*)(a)), dst);
    }

    /// <summary>
    /// The flag is set only after the copy succeeds. If the copy throws, for example on a bad _V0,
    /// the finally block still sees false and calls delete on the slot. A null _Ptr skips the copy
    /// but still counts as placed, so nothing is deleted.
    /// </summary>
    internal static void PlaceIntWithRollback(std.jz* a, int* _Ptr, int* _V0)
    {
        int* ptr = _Ptr;
        bool placed = false;
        try {
            if ((_Ptr != null)) {
                *(_Ptr) = *(_V0);
            }
            placed = true;
        }
        finally {
            if ((placed == false)) {
                    delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Same sequence as PlaceIntWithRollback: copy, mark as placed, and call delete only when an
    /// exception stops the copy.
    /// </summary>
    internal static void PlaceIntWithRollbackAlt(std.jz* a, int* _Ptr, int* _V0)
    {
        int* ptr = _Ptr;
        bool placed = false;
        try {
            if ((_Ptr != null)) {
                *(_Ptr) = *(_V0);
            }
            placed = true;
        }
        finally {
            if ((placed == false)) {
                    delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// uzd builds the node at _Ptr from _V0. If uzd throws, placed stays false and the finally
    /// block calls delete on _Ptr.
    /// </summary>
    internal static void PlaceValueWithRollback(NodeAllocatorB* a, MapNode* _Ptr, MapNode* _V0)
    {
        MapNode* ptr = _Ptr;
        bool placed = false;
        try {
            if ((_Ptr != null)) {
                uzd(_Ptr, _V0);
            }
            placed = true;
        }
        finally {
            if ((placed == false)) {
                    delete(ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Passes _Ptr and an unsigned zero to ajag; a is not used in the call.
    /// </summary>
    internal static void ResetHolderIndex(NodeAllocator* a, MapNode* _Ptr)
    {
        ajag(_Ptr, 0u);
    }

    /// <summary>
    /// Returns null whatever node is.
    /// </summary>
    internal static MapNode* ReturnNullPointer(MapNode* node)
    {
      return null;
    }

    /// <summary>
    /// Empty; the slot behind _Ptr is not touched.
    /// </summary>
    internal static void ResetPointerSlot(BlockAllocator* a, TreeNode** _Ptr)
    {
    }

    internal static void ResetPointerSlotAlt(ValueAllocator* a, ValuePointer* _Ptr)
    {
    }

    internal static void ResetPointerSlotB(BlockAllocator* a, NodeHeadRef* _Ptr)
    {
    }

    internal static ValuePointer* ReturnSameArgPointer(ValuePointer* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same rollback pattern for a slot that holds a TreeNode pointer: copy *_V0 into *_Ptr, and
    /// call delete only if that copy throws.
    /// </summary>
    internal static void PlacePointerWithRollback(BlockAllocator* a, TreeNode** _Ptr, TreeNode** _V0)
    {
        TreeNode** ptr = _Ptr;
        bool placed = false;
        try {
            if ((_Ptr != null)) {
                *(_Ptr) = *(_V0);
            }
            placed = true;
        }
        finally {
            if ((placed == false)) {
                    delete(ptr, _Ptr);
            }
        }
    }

    internal static void AssignFromKfHandle(SlotView* a, Eigen.kf* other)
    {
    }

    /// <summary>
    /// The result is whatever aiyx returns, which is not necessarily a itself; a is first
    /// reinterpreted as the type aiyx takes.
    /// </summary>
    internal static Eigen.tq* AddExpressionToTq(Eigen.tq* a, Eigen.bxa* other)
    {
      return Module1.aiyx(((Eigen.ts*)(a)), other);
    }

    /// <summary>
    /// Subtraction counterpart of AddExpressionToTq, delegated to aiyy.
    /// </summary>
    internal static Eigen.tq* SubtractExpressionFromTq(Eigen.tq* a, Eigen.bxb* other)
    {
      return Module1.aiyy(((Eigen.ts*)(a)), other);
    }

    /// <summary>
    /// Same order as AssignTransposeProduct: size a as 3 by 3 with 9 coefficients, then let acuu
    /// fill it.
    /// </summary>
    internal static ShapeInfo* AssignTransposeFromQo(Eigen.fe* a, Eigen.qo* other)
    {
        Module1.vxd(((Eigen.ht*)(a)), 9, 3, 3);
        Module1.acuu(((ShapeInfo*)(a)), ((PairView*)(other)));
        return ((ShapeInfo*)(a));
    }

    /// <summary>
    /// The C# cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2. Out-of-range values
    /// and NaN give an unspecified int in an unchecked context.
    /// </summary>
    internal static int ConvertDoubleToInt(double* x)
    {
        return ((int)(*(x)));
    }

    /// <summary>
    /// The three ResetSharedState methods have empty bodies.
    /// </summary>
    internal static void ResetSharedStateA()
    {
    }

    internal static void ResetSharedStateB()
    {
    }

    internal static void ResetSharedStateC()
    {
    }

    /// <summary>
    /// Returns 3 rows for the shared part without reading a.
    /// </summary>
    internal static long GetRowsOfSharedPart(Eigen.nw* a)
    {
      return 3;
    }

    /// <summary>
    /// Source a comes first and destination b second. The source is cast to PairView for acdu, the
    /// block arguments pass through unchanged, and b is returned.
    /// </summary>
    internal static NativeRecord060* AssignBlockFromQo(Eigen.qo* a, NativeRecord060* b, long startRow, long startCol, long blockRows, long blockCols)
    {
        Module1.acdu(((Eigen.@internal.cck*)(b)), ((PairView*)(a)), startRow, startCol, blockRows, blockCols);
        return b;
    }
}
