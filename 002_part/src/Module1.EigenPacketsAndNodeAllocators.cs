/*
 * Supplies small native-style helpers for a matrix layer and for string, vector and tree-map
 * containers. Most are identity or reinterpreting casts, fixed size constants, or address
 * arithmetic. The address helpers read a data pointer from the first eight bytes of a view and add
 * index times element size: 8 bytes for doubles and pointers, 16 for two-double packets, and 24 or
 * 32 for nodes. Packet arithmetic, string assignment and element copying forward to other helpers
 * of the class. The allocate routines check the element count against an overflow bound before
 * calling @new and call aiuw when the count is too large or @new yields null. The matching free
 * routines call delete without using the count.
 */
using System.Runtime.InteropServices;
using std;

internal partial class Module1
{
	/// <summary>
	/// Identity accessors like this one return the same pointer under the same type, so callers
	/// treat the object as this view with no copy and no offset.
	/// </summary>
	internal unsafe static Eigen.DenseStorage* AsDense(Eigen.DenseStorage* self)
	{
		return self;
	}

	/// <summary>
	/// Reports a fixed 1 whatever the object holds; the other size helpers below that return 1
	/// behave the same way.
	/// </summary>
	internal unsafe static long UnitSize(Eigen.SizeOne* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.BlockView* AsBlock(Eigen.BlockView* self)
	{
		return self;
	}

	internal unsafe static Eigen.AssignmentSink* AssignExpression(Eigen.AssignmentSink* self, Eigen.ExpressionBase* xpr, long i)
	{
		zrc((Eigen.@internal.azh* )self, xpr, i);
		return self;
	}

	internal unsafe static Eigen.TransposeView* AsTranspose(Eigen.TransposeView* self)
	{
		return self;
	}

	internal unsafe static Eigen.ProductView* AsProduct(Eigen.ProductView* self)
	{
		return self;
	}

	internal unsafe static long VectorSize(Eigen.VectorSizer* self)
	{
		return 1L;
	}

	internal unsafe static long DiagonalSize(Eigen.DiagonalSizer* self)
	{
		return 1L;
	}

	internal unsafe static long SparseSize(Eigen.SparseMatrixView* self)
	{
		return 1L;
	}

	/// <summary>
	/// Only the static type changes; the address is passed through as is, as in the other To*
	/// conversions below.
	/// </summary>
	internal unsafe static Eigen.SparseMatrixView* ToSparse(Eigen.SparseSource* self)
	{
		return (Eigen.SparseMatrixView* )self;
	}

	internal unsafe static long SparseMapSize(Eigen.SparseMapView* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.SparseMapView* ToSparseMap(Eigen.SparseBlockSource* self)
	{
		return (Eigen.SparseMapView* )self;
	}

	internal unsafe static long SparseSliceSize(Eigen.SparseSliceView* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.SparseSliceView* ToSparseSlice(Eigen.SparseRangeSource* self)
	{
		return (Eigen.SparseSliceView* )self;
	}

	internal unsafe static Eigen.DerivedView* ToDerived(Eigen.ExpressionHolder* self)
	{
		return (Eigen.DerivedView* )self;
	}

	internal unsafe static long IndexedSize(Eigen.Record24Item066* self)
	{
		return 1L;
	}

	internal unsafe static long ReductionSize(Eigen.ReductionView* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.SolverView* ToSolver(Eigen.FactorSource* self)
	{
		return (Eigen.SolverView* )self;
	}

	internal unsafe static long ExpressionSize(Eigen.ExpressionBase* self)
	{
		return 1L;
	}

	/// <summary>
	/// Passes colId as the row argument and rowId as the column argument, so the address becomes
	/// base + (stride * colId + rowId) * 8, with stride being what yrd returns; with stride 3,
	/// rowId 1 and colId 2 that is 7 doubles, or 56 bytes, past the base.
	/// </summary>
	internal unsafe static double* AccessorAt(Eigen.ElementAccessor* self, long rowId, long colId)
	{
		return MatrixElementAddress((Eigen.MatrixStorage* )self, colId, rowId);
	}

	/// <summary>
	/// Takes the data pointer from the first eight bytes of the storage and moves (stride * row +
	/// col) doubles past it, stride coming from yrd; row 1, col 2, stride 4 gives element 6 at byte
	/// offset 48. Row and col are not range checked.
	/// </summary>
	internal unsafe static double* MatrixElementAddress(Eigen.MatrixStorage* self, long row, long col)
	{
		return (double* )((yrd((Eigen.zz* )self) * row + col) * 8L + *(long* )self);
	}

	internal unsafe static void VisitorNoop(Eigen.Record24Item130* self)
	{
	}

	internal unsafe static Eigen.EvaluatorView* AsEvaluator(Eigen.EvaluatorView* self)
	{
		return self;
	}

	internal unsafe static Eigen.NormalizerView* AsNormalizer(Eigen.NormalizerView* self)
	{
		return self;
	}

	/// <summary>
	/// The packet helpers pass both 128-bit operands, two doubles each, by pointer to aiuc, aiud
	/// and aiue respectively.
	/// </summary>
	internal unsafe static void AddPacket(__m128d* first, __m128d* second)
	{
		aiuc(first, second);
	}

	internal unsafe static void MultiplyPacket(__m128d* first, __m128d* second)
	{
		aiud(first, second);
	}

	internal unsafe static void SubtractPacket(__m128d* first, __m128d* second)
	{
		aiue(first, second);
	}

	/// <summary>
	/// Calls zsz with zero for each start argument and the given rows and cols.
	/// </summary>
	internal unsafe static void ApplyFunctor(Eigen.@internal.azm* func, long rows, long cols, [MarshalAs(UnmanagedType.U1)] bool transpose)
	{
		zsz(func, 0L, rows, 0L, cols, 0L);
	}

	/// <summary>
	/// Reads the source coefficient through zsq and writes it through the pointer yel returns, both
	/// addressed with the same row and col.
	/// </summary>
	internal unsafe static void CopyElement(Eigen.CoefficientWriter* self, long row, long col, Eigen.CoefficientSource* other)
	{
		double* value = zsq((Eigen.Record24Item007* )other, row, col);
		*yel((Eigen.Record24Item008* )self, row, col) = *value;
	}

	/// <summary>
	/// Returns left times right plus addend; with 2, 3 and 4 the result is 10.
	/// </summary>
	internal unsafe static double MultiplyAdd(double* left, double* right, double* addend)
	{
		return *left * *right + *addend;
	}

	internal unsafe static void ApplyShape(Eigen.ShapeTag* tag, Eigen.ShapeInfo* shape, long row, long col)
	{
	}

	/// <summary>
	/// Swaps the order when forwarding: inner goes first and outer second to zua, with the iterator
	/// reinterpreted as a DerivedView.
	/// </summary>
	internal unsafe static void ApplyOuter(Eigen.OuterIterator* self, long outer, long inner, Eigen.InnerSource* other)
	{
		zua((Eigen.DerivedView* )self, inner, outer, other);
	}

	internal unsafe static long PolicySize(Eigen.PolicyView* self)
	{
		return 1L;
	}

	/// <summary>
	/// IndexInner and IndexOuter each pick one of the two coordinates and never read self.
	/// </summary>
	internal unsafe static long IndexInner(Eigen.IndexPair* self, long outer, long inner)
	{
		return inner;
	}

	internal unsafe static long IndexOuter(Eigen.IndexPair* self, long outer, long inner)
	{
		return outer;
	}

	internal unsafe static Eigen.azj* ToColumnView(Eigen.ColumnView* self)
	{
		return (Eigen.azj* )self;
	}

	internal unsafe static Eigen.azn* ToRowsView(Eigen.RowsView* self)
	{
		return (Eigen.azn* )self;
	}

	/// <summary>
	/// Returns 4, the same value reported by Size5Count, Count4Value, Count5Value and TilesCount.
	/// </summary>
	internal unsafe static long Size4Count(Eigen.Size4Info* self)
	{
		return 4L;
	}

	internal unsafe static long Size5Count(Eigen.Size5Info* self)
	{
		return 4L;
	}

	/// <summary>
	/// Addresses a four-row grid stored column by column: element (rowId, colId) sits at base +
	/// (colId * 4 + rowId) * 8, so rowId 1, colId 2 lands at index 9, byte offset 72. A rowId
	/// outside 0..3 reaches into a neighbouring column.
	/// </summary>
	internal unsafe static double* GridElementAt(Eigen.GridAccessor* self, long rowId, long colId)
	{
		return (double* )((colId * 4L + rowId) * 8L + *(long* )self);
	}

	/// <summary>
	/// Treats the first eight bytes of the cursor as a double pointer and steps index doubles from
	/// it; index 5 gives byte offset 40. GridLinearAt, IteratorAt, IndexedAt and HrAt use the same
	/// arithmetic.
	/// </summary>
	internal unsafe static double* CursorAt(Eigen.CursorView* self, long index)
	{
		return (double* )(index * 8L + *(long* )self);
	}

	internal unsafe static long IteratorStride(Eigen.IteratorView* self)
	{
		return 1L;
	}

	internal unsafe static long Count4Value(Eigen.Count4Info* self)
	{
		return 4L;
	}

	internal unsafe static long Count5Value(Eigen.Count5Info* self)
	{
		return 4L;
	}

	/// <summary>
	/// Returns the pointer kept in the first field, the base that the indexed accessors add their
	/// offsets to.
	/// </summary>
	internal unsafe static double* BufferData(Eigen.BufferView* self)
	{
		return (double* )(*(long* )self);
	}

	internal unsafe static long FlagValue(Eigen.FlagView* self)
	{
		return 1L;
	}

	/// <summary>
	/// Sixteen bytes is the width of one __m128d packet, two doubles.
	/// </summary>
	internal unsafe static long AlignmentBytes(Eigen.AlignmentInfo* self)
	{
		return 16L;
	}

	internal unsafe static long KernelSize(Eigen.KernelBase* self)
	{
		return 1L;
	}

	/// <summary>
	/// Hands yix the address base + index * 8 together with the packet; StoreCursorPacket and
	/// StoreGridPacket compute the same address.
	/// </summary>
	internal unsafe static void StorePacketAt(Eigen.MatrixStorage* self, long index, __m128d* val)
	{
		yix((double* )(index * 8L + *(long* )self), val);
	}

	internal unsafe static void PlanApply(Eigen.PlanBase* plan, Eigen.KernelBase* kernel, long outer, long inner)
	{
	}

	internal unsafe static double* HandleData(Eigen.HandleView* self)
	{
		return (double* )(*(long* )self);
	}

	internal unsafe static Eigen.ContextView* AsContext(Eigen.ContextView* self)
	{
		return self;
	}

	internal unsafe static double* IndexedAt(Eigen.Record24Item066* self, long index)
	{
		return (double* )(index * 8L + *(long* )self);
	}

	internal unsafe static long ColumnSize(Eigen.ColumnView* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.HolderView* AsHolder(Eigen.HolderView* self)
	{
		return self;
	}

	internal unsafe static long RowsSize(Eigen.RowsView* self)
	{
		return 1L;
	}

	internal unsafe static long RowSize(Eigen.azj* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.azj* ToColumn(Eigen.ColumnView* self)
	{
		return (Eigen.azj* )self;
	}

	internal unsafe static long ColSize(Eigen.azn* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.azn* ToRowsAlt(Eigen.RowsView* self)
	{
		return (Eigen.azn* )self;
	}

	internal unsafe static long TrackerSize(Eigen.TrackerView* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.DispatchView* ToDispatcher(Eigen.DispatcherView* self)
	{
		return (Eigen.DispatchView* )self;
	}

	internal unsafe static void ApplySlot(Eigen.SlotView* self, Eigen.SlotOps* other)
	{
	}

	internal unsafe static void StoreCursorPacket(Eigen.CursorView* self, long index, __m128d* val)
	{
		yix((double* )(index * 8L + *(long* )self), val);
	}

	internal unsafe static double* IteratorAt(Eigen.IteratorView* self, long index)
	{
		return (double* )(index * 8L + *(long* )self);
	}

	internal unsafe static Eigen.GuardView* AsGuard(Eigen.GuardView* self)
	{
		return self;
	}

	internal unsafe static Eigen.CacheView* AsCache(Eigen.CacheView* self)
	{
		return self;
	}

	internal unsafe static void ApplyPair(Eigen.PairView* pair, Eigen.TraitsView* traits)
	{
	}

	internal unsafe static void ApplySlotOps(Eigen.SlotView* self, Eigen.SlotOps* _other)
	{
	}

	internal unsafe static void ApplyChunk(Eigen.ChunkView* chunk, Eigen.KernelBase* kernel, long outer, long inner)
	{
	}

	/// <summary>
	/// TraitsDimension, TraitsRank and ConstantThree all report the fixed value 3.
	/// </summary>
	internal unsafe static long TraitsDimension(Eigen.TraitsView* self)
	{
		return 3L;
	}

	internal unsafe static long TraitsRank(Eigen.TraitsView* self)
	{
		return 3L;
	}

	internal static long ConstantThree()
	{
		return 3L;
	}

	internal unsafe static double* GridLinearAt(Eigen.GridAccessor* self, long index)
	{
		return (double* )(index * 8L + *(long* )self);
	}

	internal unsafe static void ApplyTiles(Eigen.TilesView* tiles, Eigen.Size5Info* size, long outer, long inner)
	{
	}

	internal unsafe static long TilesCount(Eigen.TilesView* self)
	{
		return 4L;
	}

	internal unsafe static void StoreGridPacket(Eigen.GridAccessor* self, long index, __m128d* val)
	{
		yix((double* )(index * 8L + *(long* )self), val);
	}

	internal unsafe static API_DDU.Plane* AsPlane(API_DDU.Plane* self)
	{
		return self;
	}

	internal unsafe static void ClearPlane(API_DDU.Plane* self)
	{
	}

	/// <summary>
	/// Returns the plane's own address as a double pointer, so its doubles start at offset 0 of the
	/// struct; PointData does the same for points.
	/// </summary>
	internal unsafe static double* PlaneData(API_DDU.Plane* self)
	{
		return (double* )self;
	}

	/// <summary>
	/// Stores the pointer returned by aivy(true) in the first eight bytes of the locale and returns
	/// the locale for chaining.
	/// </summary>
	internal unsafe static locale* InitLocale(locale* self)
	{
		*(long* )self = (long)aivy(true);
		return self;
	}

	internal unsafe static API_DDU.Point* AsPoint(API_DDU.Point* self)
	{
		return self;
	}

	internal unsafe static void ClearPoint(API_DDU.Point* self)
	{
	}

	internal unsafe static double* PointData(API_DDU.Point* self)
	{
		return (double* )self;
	}

	/// <summary>
	/// Records only the container's address in the first field; no characters are copied.
	/// </summary>
	internal unsafe static StringStorage* AssignContainer(StringStorage* self, StdString* _Cont)
	{
		*(long* )self = (long)_Cont;
		return self;
	}

	/// <summary>
	/// The identity check keeps vam and aaap from running when a string is assigned to itself;
	/// otherwise vam is called on the target with true and 0 before aaap receives the source.
	/// </summary>
	internal unsafe static StdString* AssignString(StdString* self, StdString* _Right)
	{
		if ((nint)self != (nint)_Right)
		{
			vam(self, true, 0uL);
			aaap(self, _Right);
		}

		return self;
	}

	/// <summary>
	/// unchecked((ulong)(sbyte)(-1)) sign-extends to ulong.MaxValue, so vaj is given offset 0 and
	/// the largest possible count; CopyString, AssignStringFull and InsertString pass the same 0
	/// and maximum pair.
	/// </summary>
	internal unsafe static StdString* CopyAssignString(StdString* self, StdString* _Right)
	{
		if ((nint)self != (nint)_Right)
		{
			vaj(self, _Right, 0uL, unchecked((ulong)(sbyte)(-1)));
		}

		return self;
	}

	internal unsafe static StdString* CopyString(StdString* self, StdString* _Right)
	{
		return aaba(self, _Right, 0uL, unchecked((ulong)(sbyte)(-1)));
	}

	/// <summary>
	/// Returns the caller's result slot as given; self is not read.
	/// </summary>
	internal unsafe static StringIterator* ToIterator(StdString* self, StringIterator* result)
	{
		return result;
	}

	/// <summary>
	/// Passes only the first character of _Val, together with the buffer pointer held in the first
	/// field of self, to aabk.
	/// </summary>
	internal unsafe static StringStorage* AssignCharPointer(StringStorage* self, sbyte* _Val)
	{
		aabk((sbyte* )(*(long* )self), *_Val);
		return self;
	}

	internal unsafe static StringStorage* AsCStr(StringStorage* self)
	{
		return self;
	}

	internal unsafe static StringStorage* AsCStrConst(StringStorage* self)
	{
		return self;
	}

	internal unsafe static StdString* AssignStringFull(StdString* self, StdString* _Right)
	{
		return vaj(self, _Right, 0uL, unchecked((ulong)(sbyte)(-1)));
	}

	internal unsafe static void InitIterator(IteratorBase* self, StringConstIterator* source)
	{
	}

	/// <summary>
	/// Stores only _Parg in the first field; InitStringCursor does the same.
	/// </summary>
	internal unsafe static StringPointer* InitStringPointer(StringPointer* self, sbyte* _Parg, _Container_base0* _Pstring)
	{
		*(long* )self = (long)_Parg;
		return self;
	}

	internal unsafe static StringCursor* InitStringCursor(StringCursor* self, sbyte* _Parg, _Container_base0* _Pstring)
	{
		*(long* )self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Subtracts the raw addresses; with single-byte elements the byte difference equals the
	/// character distance, so 0x1010 minus 0x1000 gives 16.
	/// </summary>
	internal unsafe static long DiffPosition(StringCursor* self, StringCursor* _Right)
	{
		return *(long* )self - *(long* )_Right;
	}

	/// <summary>
	/// Adds _Off bytes to the stored pointer, which for sbyte data is _Off characters; a negative
	/// offset moves backward.
	/// </summary>
	internal unsafe static StringPointer* OffsetStringPointer(StringPointer* self, long _Off)
	{
		*(long* )self = *(long* )self + _Off;
		return self;
	}

	internal unsafe static StringCursor* OffsetStringCursor(StringCursor* self, long _Off)
	{
		*(long* )self = *(long* )self + _Off;
		return self;
	}

	internal unsafe static void NoopCursor(StringCursor* self, StringCursor* other)
	{
	}

	internal unsafe static StdString* AsStringRef(StdString* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// EqualIterator and EqualConstIterator report false for any arguments; AlwaysTrueIterator and
	/// AlwaysTrueConstIterator below report true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualIterator(StringIterator* _Left, StringIterator* _Right)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualConstIterator(StringConstIterator* _Left, StringConstIterator* _Right)
	{
		return false;
	}

	internal unsafe static StdString* InsertString(StdString* self, ulong _Off, StdString* _Right)
	{
		return aabb(self, _Off, _Right, 0uL, unchecked((ulong)(sbyte)(-1)));
	}

	internal unsafe static void InitLocInfo(LocInfoHolder* self, _Locinfo* info)
	{
	}

	internal unsafe static StdString* NoopString(StdString* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysTrueIterator(StringIterator* _Left, StringIterator* _Right)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysTrueConstIterator(StringConstIterator* _Left, StringConstIterator* _Right)
	{
		return true;
	}

	internal unsafe static sbyte ReturnByte(sbyte _Byte, sbyte* defaultChar, _Cvtvec* conversion)
	{
		return _Byte;
	}

	/// <summary>
	/// Compares one character from each pointer, not whole strings.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualChars(sbyte* _Left, sbyte* _Right)
	{
		return (byte)(*_Left == *_Right ? 1 : 0) != 0;
	}

	/// <summary>
	/// Keeps the low eight bits of the int, so 300 becomes 44 and -1 stays -1.
	/// </summary>
	internal unsafe static sbyte ToSByte(int* _Meta)
	{
		return unchecked((sbyte)(*_Meta));
	}

	/// <summary>
	/// Widening through byte maps negative chars into 128..255, for example -56 becomes 200, so no
	/// character converts to -1.
	/// </summary>
	internal unsafe static int CharToInt(sbyte* _Ch)
	{
		return unchecked((byte)(*_Ch));
	}

	/// <summary>
	/// Maps -1 to 0 and passes every other value through, so 65 stays 65 and -2 stays -2.
	/// </summary>
	internal unsafe static int NormalizeEof(int* _Meta)
	{
		int result;
		if (*_Meta == -1)
		{
			result = 0;
		}
		else
		{
			result = *_Meta;
		}

		return result;
	}

	/// <summary>
	/// Reinterprets self as EncodingBase, forwards to aami and returns self for chaining;
	/// MoveAssignEncoding follows the same pattern with aamj.
	/// </summary>
	internal unsafe static EncodingView* AssignEncoding(EncodingView* self, EncodingView* _Right)
	{
		aami((EncodingBase* )self, _Right);
		return self;
	}

	internal unsafe static EncodingView* MoveAssignEncoding(EncodingView* self, EncodingView* _Right)
	{
		aamj((EncodingBase* )self, _Right);
		return self;
	}

	internal static double Epsilon()
	{
		return 1E-12;
	}

	/// <summary>
	/// Reinterprets the 16-byte EncodingView as two doubles and the Packet1cd as a 128-bit packet
	/// before handing both to aiph; LoadPacketFrom does the same with aipi.
	/// </summary>
	internal unsafe static void StorePacketTo(EncodingView* to, Eigen.@internal.Packet1cd* from)
	{
		aiph((double* )to, (__m128d* )from);
	}

	internal unsafe static void LoadPacketFrom(EncodingView* to, Eigen.@internal.Packet1cd* from)
	{
		aipi((double* )to, (__m128d* )from);
	}

	/// <summary>
	/// Uses the aaba overload that takes a count, passing 1 so exactly one copy of _Ch is
	/// requested.
	/// </summary>
	internal unsafe static StdString* AppendChar(StdString* self, sbyte _Ch)
	{
		return aaba(self, (ulong)1L, _Ch);
	}

	/// <summary>
	/// Reads the first eight bytes of the object as a double.
	/// </summary>
	internal unsafe static double ReadDouble(EncodingBase* self)
	{
		return *(double* )self;
	}

	internal unsafe static Eigen.PairView* AsPairPointer(Eigen.PairView* self)
	{
		return self;
	}

	internal unsafe static Eigen.PairView* AssignPair(Eigen.PairView* self, Eigen.PairView* other)
	{
		absm((Eigen.qo* )other, (Eigen.SlotView* )self);
		return self;
	}

	internal unsafe static void ClearNodes(NodeList* self)
	{
		aafg(self);
	}

	/// <summary>
	/// Nodes lie 24 bytes apart from the base held in the first field, so position 3 is at byte
	/// offset 72; _Pos is not compared with any size.
	/// </summary>
	internal unsafe static MapNode* NodeAt(NodeList* self, ulong _Pos)
	{
		return (MapNode* )((long)(_Pos * 24uL) + *(long* )self);
	}

	/// <summary>
	/// Copies the first eight-byte field from source to result; CopyIteratorRange,
	/// CopyValuePointer, CopyRangeValue and CopyValueVector do the same.
	/// </summary>
	internal unsafe static NodeIterator* CopyIterator(NodeIteratorSource* self, NodeIterator* result)
	{
		*(long* )result = *(long* )self;
		return result;
	}

	internal unsafe static NodeIterator* InsertKeyed(NodeIteratorSource* self, NodeIterator* result, int* _Keyval)
	{
		aafk(self, result, _Keyval);
		return result;
	}

	/// <summary>
	/// The inner test yields 1 when both first fields match and the outer test flips it, so the
	/// result is true exactly when the two stored pointers differ.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualCursor(NodeCursor* self, NodeCursor* _Right)
	{
		return (byte)((byte)(*(long* )self == *(long* )_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
	}

	internal unsafe static double* HrAt(Eigen.hr* self, long index)
	{
		return (double* )(index * 8L + *(long* )self);
	}

	/// <summary>
	/// Frees the block whose address sits in the first field; ReleaseReleasable and ReleaseOwner do
	/// the same for their types.
	/// </summary>
	internal unsafe static void ReleaseBlockBuffer(Eigen.BlockBuffer* self)
	{
		free((void* )(*(long* )self));
	}

	/// <summary>
	/// Elements here are 16 bytes apart, the size of one EncodingView packet, so index 2 is at byte
	/// offset 32; ElementsRangeAt and both PackedRange accessors match.
	/// </summary>
	internal unsafe static EncodingView* IndexedElementAt(Eigen.IndexedElements* self, long index)
	{
		return (EncodingView* )(index * 16L + *(long* )self);
	}

	internal unsafe static EncodingView* ElementsRangeAt(Eigen.ElementsRange* self, long index)
	{
		return (EncodingView* )(index * 16L + *(long* )self);
	}

	internal unsafe static void ReleaseReleasable(Eigen.ReleasableBuffer* self)
	{
		free((void* )(*(long* )self));
	}

	/// <summary>
	/// Forwards self as a PlainView and result as biw to aaja with the index, then returns result;
	/// AppendTargetRange and AppendBlockHolder make the same call with self as the target.
	/// </summary>
	internal unsafe static Eigen.NativeRecord065* FillTargetRange(Eigen.SourceIndexed* self, Eigen.NativeRecord065* result, long i)
	{
		aaja((Eigen.@internal.biw* )result, (Eigen.PlainView* )self, i);
		return result;
	}

	internal unsafe static void ReleaseOwner(Eigen.ReleasableOwner* self)
	{
		free((void* )(*(long* )self));
	}

	internal unsafe static void NoopOwner(Eigen.OwnerNoop* self)
	{
	}

	internal unsafe static Eigen.SlotView* AsSlot(Eigen.SlotView* self)
	{
		return self;
	}

	internal unsafe static void NoopMapNode(MapNode* self, int* key, int* value)
	{
	}

	internal unsafe static void NoopNodeList(NodeList* self, MapNode* first, MapNode* last)
	{
	}

	/// <summary>
	/// Returns the caller's result slot as given; self is not read.
	/// </summary>
	internal unsafe static NodeAllocator* AsNodeAllocator(LessHolder* self, NodeAllocator* result)
	{
		return result;
	}

	internal unsafe static stdext.KeyTraits* AsKeyTraits(stdext.KeyTraits* self, KeyLess _Pred)
	{
		return self;
	}

	internal unsafe static NodeIterator* CopyIteratorRange(IteratorRange* self, NodeIterator* result)
	{
		*(long* )result = *(long* )self;
		return result;
	}

	internal unsafe static RangeHolder* AsRangeHolder(RangeHolder* self)
	{
		return self;
	}

	internal unsafe static void ClearValueVector(ValueVector* self)
	{
		aahd(self);
	}

	/// <summary>
	/// Returns the address 16 bytes past the stored node pointer; ValueHead, CursorHead,
	/// CursorBHead and NodeHeadRef2 use the same offset.
	/// </summary>
	internal unsafe static NodeHeadRef* NodeHead(NodeIterator* self)
	{
		return (NodeHeadRef* )(*(long* )self + 16L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualCursor(NodeCursor* self, NodeCursor* _Right)
	{
		return (byte)(*(long* )self == *(long* )_Right ? 1 : 0) != 0;
	}

	internal unsafe static EncodingView* PackedRangeAt(Eigen.PackedRange* self, long index)
	{
		return (EncodingView* )(index * 16L + *(long* )self);
	}

	internal unsafe static EncodingView* PackedRangeAtConst(Eigen.PackedRange* self, long index)
	{
		return (EncodingView* )(index * 16L + *(long* )self);
	}

	internal unsafe static Eigen.PackedView* AsPackedView(Eigen.PackedBase* self)
	{
		return (Eigen.PackedView* )self;
	}

	internal unsafe static Eigen.PackedView* ToPackedView(Eigen.PackedBase* self)
	{
		return (Eigen.PackedView* )self;
	}

	internal unsafe static long PackedBaseCount(Eigen.PackedBase* self)
	{
		return 1L;
	}

	internal unsafe static Eigen.PlainView* AsPlainView(Eigen.PlainSource* self)
	{
		return (Eigen.PlainView* )self;
	}

	internal unsafe static Eigen.NativeRecord065* AppendTargetRange(Eigen.NativeRecord065* self, Eigen.PlainView* xpr, long i)
	{
		aaja((Eigen.@internal.biw* )self, xpr, i);
		return self;
	}

	internal unsafe static Eigen.PairView* OwnerData(Eigen.OwnerNoop* self)
	{
		return (Eigen.PairView* )(*(long* )self);
	}

	internal unsafe static Eigen.ScalarHolder* AsScalarHolder(Eigen.ScalarHolder* self)
	{
		return self;
	}

	/// <summary>
	/// 768614336404564650 is ulong.MaxValue divided by 24 and rounded down, the largest node count
	/// whose 24-byte total still fits in a ulong.
	/// </summary>
	internal unsafe static ulong NodeMaxCount(NodeList* self)
	{
		return 768614336404564650uL;
	}

	internal unsafe static NodeAllocator* AsAllocatorValue(NodeAllocator* self)
	{
		return self;
	}

	/// <summary>
	/// Releases the block with delete; _Count is not passed on.
	/// </summary>
	internal unsafe static void FreeMapNodes(NodeAllocator* self, MapNode* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	internal unsafe static stdext.TraitsRef* AsTraitsRef(stdext.TraitsRef* self, stdext.KeyTraits* _Traits)
	{
		return self;
	}

	/// <summary>
	/// Strict less-than on int keys: equal keys compare false in both directions, so equality shows
	/// up as neither key ordering before the other. LessKeys applies the same rule.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LessKey(stdext.KeyTraits* self, int* _Keyval1, int* _Keyval2)
	{
		return (byte)(*_Keyval1 < *_Keyval2 ? 1 : 0) != 0;
	}

	internal unsafe static stdext.TraitsHolder* AsTraitsHolder(stdext.TraitsHolder* self, KeyLess comparer)
	{
		return self;
	}

	internal unsafe static void ClearIteratorRange(IteratorRange* self)
	{
		aaii(self);
	}

	/// <summary>
	/// Deletes the object whose address is held in the first field.
	/// </summary>
	internal unsafe static void FreeNodeFreer(NodeFreer* self)
	{
		delete((void* )(*(long* )self));
	}

	/// <summary>
	/// Stores only the node pointer, so two iterators built this way compare equal whenever they
	/// refer to the same node.
	/// </summary>
	internal unsafe static NodeIterator* InitNodeIterator(NodeIterator* self, TreeNode* _Pnode, NodeListLink* _Plist)
	{
		*(long* )self = (long)_Pnode;
		return self;
	}

	internal unsafe static NodeHeadRef* NodeHeadRef2(NodeIterator* self)
	{
		return (NodeHeadRef* )(*(long* )self + 16L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualCursorB(NodeCursorB* self, NodeCursorB* _Right)
	{
		return (byte)((byte)(*(long* )self == *(long* )_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
	}

	internal unsafe static long PackedRangeCount(Eigen.PackedRange* self)
	{
		return 1L;
	}

	internal static void NoopStatic()
	{
	}

	internal unsafe static EncodingView* ReleasableData(Eigen.ReleasableBuffer* self)
	{
		return (EncodingView* )(*(long* )self);
	}

	internal unsafe static EncodingView* ReleasableDataAlt(Eigen.ReleasableBuffer* self)
	{
		return (EncodingView* )(*(long* )self);
	}

	internal unsafe static Eigen.bij* AppendBlockHolder(Eigen.bij* self, Eigen.PlainView* xpr, long i)
	{
		aaja((Eigen.@internal.biw* )self, xpr, i);
		return self;
	}

	internal unsafe static Eigen.bik* AsBlockHolderG(Eigen.bik* self)
	{
		return self;
	}

	internal unsafe static Eigen.bil* AsBlockHolderF(Eigen.bil* self)
	{
		return self;
	}

	internal unsafe static NodeHeadRef* ValueHead(ValuePointer* self)
	{
		return (NodeHeadRef* )(*(long* )self + 16L);
	}

	internal unsafe static NodeHeadRef* AsNodeHeadRef(NodeHeadRef* _Val)
	{
		return _Val;
	}

	internal unsafe static NodeAllocatorB* AsNodeAllocatorB(NodeAllocatorB* self)
	{
		return self;
	}

	internal unsafe static void FreeNodeAllocator(NodeAllocatorB* self, MapNode* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	internal unsafe static MapNode* AllocateMapNodes(NodeAllocator* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (768614336404564650uL >= _Count)
			{
				result = @new(_Count * 24UL);
				if (null != result)
				{
					return (MapNode* )result;
				}
			}

			aiuw();
			return (MapNode* )0L;
		}

		return (MapNode* )result;
	}

	internal unsafe static ulong MaxMapNodes(NodeAllocator* self)
	{
		return 768614336404564650uL;
	}

	internal unsafe static ValuePointer* CopyValuePointer(NodeIteratorSource* self, ValuePointer* result)
	{
		*(long* )result = *(long* )self;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LessKeys(KeyLess* self, int* _Left, int* _Right)
	{
		return (byte)(*_Left < *_Right ? 1 : 0) != 0;
	}

	internal unsafe static KeyLess* AsKeyLess(stdext.TraitsHolder* self, KeyLess* result)
	{
		return result;
	}

	internal unsafe static void FreeTreeNode(NodeFreer* self, TreeNode* _Pnode)
	{
		delete(_Pnode);
	}

	/// <summary>
	/// Hands the count and value straight to aajp.
	/// </summary>
	internal unsafe static void FillValueVector(ValueVector* self, ulong _Count, ValuePointer* _Val)
	{
		aajp(self, _Count, _Val);
	}

	internal unsafe static void NoopValueRange(ValueVector* self, ValuePointer* _First, ValuePointer* _Last)
	{
	}

	internal unsafe static ValueAllocator* AsValueAllocator(ValueAllocatorHolder* self, ValueAllocator* result)
	{
		return result;
	}

	internal unsafe static void FreeValueAllocator(ValueAllocator* self, ValuePointer* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	internal unsafe static NodeCursor* InitCursorNode(NodeCursor* self, TreeNode* _Pnode, NodeListLink* _Plist)
	{
		*(long* )self = (long)_Pnode;
		return self;
	}

	internal unsafe static NodeHeadRef* CursorHead(NodeCursor* self)
	{
		return (NodeHeadRef* )(*(long* )self + 16L);
	}

	internal unsafe static NodeHeadRef* CursorBHead(NodeCursorB* self)
	{
		return (NodeHeadRef* )(*(long* )self + 16L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualCursorB(NodeCursorB* self, NodeCursorB* _Right)
	{
		return (byte)(*(long* )self == *(long* )_Right ? 1 : 0) != 0;
	}

	internal unsafe static Eigen.biu* AsBlockHolderD(Eigen.biu* self)
	{
		return self;
	}

	internal unsafe static Eigen.biv* AsBlockHolderE(Eigen.biv* self)
	{
		return self;
	}

	internal static long ConstantOne()
	{
		return 1L;
	}

	internal unsafe static Eigen.bix* AsBlockHolderA(Eigen.bix* self)
	{
		return self;
	}

	internal unsafe static Eigen.biy* AsBlockHolderB(Eigen.biy* self)
	{
		return self;
	}

	internal unsafe static Eigen.biz* AsBlockHolderC(Eigen.biz* self)
	{
		return self;
	}

	/// <summary>
	/// Applies the same rule as AllocateMapNodes, with the same 24-byte size and bound, for
	/// NodeAllocatorB.
	/// </summary>
	internal unsafe static MapNode* AllocateBipNodes(NodeAllocatorB* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (768614336404564650uL >= _Count)
			{
				result = @new(_Count * 24UL);
				if (null != result)
				{
					return (MapNode* )result;
				}
			}

			aiuw();
			return (MapNode* )0L;
		}

		return (MapNode* )result;
	}

	internal unsafe static ulong MaxBipNodes(NodeAllocatorB* _Al)
	{
		return 768614336404564650uL;
	}

	internal unsafe static ValuePointer* CopyRangeValue(IteratorRange* self, ValuePointer* result)
	{
		*(long* )result = *(long* )self;
		return result;
	}

	internal unsafe static void FreeDeleterNode(NodeDeleter* self, TreeNode* _Pnode)
	{
		delete(_Pnode);
	}

	internal unsafe static NodeAllocatorC* AsNodeAllocatorC(NodeFreer* self, NodeAllocatorC* result)
	{
		return result;
	}

	internal unsafe static void FreeNodeAllocatorC(NodeAllocatorC* self, TreeNode* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Returns the node address retyped as a pointer to a TreeNode pointer, so the node's first
	/// field can be read or written as a link.
	/// </summary>
	internal unsafe static TreeNode** NodeSlot(TreeNode* _Pnode)
	{
		return (TreeNode** )_Pnode;
	}

	/// <summary>
	/// Elements are 8-byte pointers, so position 4 lies 32 bytes past the base.
	/// </summary>
	internal unsafe static ValuePointer* ValueVectorAt(ValueVector* self, ulong _Pos)
	{
		return (ValuePointer* )((long)(_Pos * 8UL) + *(long* )self);
	}

	internal unsafe static void FreeBufferFreer(BufferFreer* self, ValuePointer* _Ptr, ulong _Count)
	{
		delete(_Ptr);
	}

	internal unsafe static ValueAllocator* AsValueAllocatorRef(ValueAllocator* self)
	{
		return self;
	}

	internal unsafe static NodeCursorB* InitCursorB(NodeCursorB* self, TreeNode* _Pnode, NodeListLink* _Plist)
	{
		*(long* )self = (long)_Pnode;
		return self;
	}

	internal unsafe static Eigen.bji* AsPairHolderC(Eigen.bji* self)
	{
		return self;
	}

	internal unsafe static Eigen.bjj* AsPairHolderB(Eigen.bjj* self)
	{
		return self;
	}

	internal unsafe static Eigen.bjl* AsPairHolder(Eigen.bjl* self)
	{
		return self;
	}

	internal unsafe static ulong MaxBipCount(NodeAllocatorB* self)
	{
		return 768614336404564650uL;
	}

	/// <summary>
	/// Calls aaku with two null arguments and returns the node it produces.
	/// </summary>
	internal unsafe static TreeNode* HeadNode(NodeFreer* self)
	{
		return aaku(self, null, null);
	}

	internal unsafe static NodeAllocatorC* AsNodeAllocatorCRef(NodeAllocatorC* self)
	{
		return self;
	}

	internal unsafe static void FreeBlockAllocator(BlockAllocator* self, TreeNode* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	internal unsafe static ValueVectorB* CopyValueVector(ValueVector* self, ValueVectorB* result)
	{
		*(long* )result = *(long* )self;
		return result;
	}

	/// <summary>
	/// Forwards the insert to aaky with result as the output slot, then returns result.
	/// </summary>
	internal unsafe static ValueVectorB* InsertValueVector(ValueVector* self, ValueVectorB* result, NodeHolderF _Where, ulong _Count, ValuePointer* _Val)
	{
		aaky(self, result, _Where, _Count, _Val);
		return result;
	}

	internal unsafe static BufferFreer* AsBufferFreer(BufferFreer* self)
	{
		return self;
	}

	internal unsafe static void FreeValueAllocatorB(ValueAllocatorB* self, ValuePointer* _Ptr, ulong count)
	{
		delete(_Ptr);
	}

	internal unsafe static long PlainCount(Eigen.PlainView* self)
	{
		return 1L;
	}

	/// <summary>
	/// Unlike PlainCount, which is fixed at 1, this size comes from aala with the view
	/// reinterpreted as SourceIndexed.
	/// </summary>
	internal unsafe static long PlainSize(Eigen.PlainView* self)
	{
		return aala((Eigen.SourceIndexed* )self);
	}

	internal unsafe static EncodingView* OwnerValue(Eigen.ReleasableOwner* self)
	{
		return (EncodingView* )(*(long* )self);
	}

	internal unsafe static ValuePointer* InitValuePointer(ValuePointer* self, TreeNode* _Pnode, NodeListLink* _Plist)
	{
		*(long* )self = (long)_Pnode;
		return self;
	}

	internal unsafe static BlockAllocator* AsBlockAllocator(BlockAllocator* self)
	{
		return self;
	}

	internal unsafe static ValueAllocatorB* AsValueAllocatorB(ValueAllocatorB* self)
	{
		return self;
	}

	internal unsafe static void NoopVectorHolder(Eigen.Record24Item126* self)
	{
	}

	internal unsafe static Eigen.bjq* AsVectorHolder(Eigen.bjq* self)
	{
		return self;
	}

	internal unsafe static ValueVectorB* InitValueVectorB(ValueVectorB* self, ValuePointer* _Parg, _Container_base0* _Pvector)
	{
		*(long* )self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// This comparison and NotEqualNodeHolder look only at the first eight-byte field of each
	/// holder.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualNodeHolder(NodeHolderF* self, NodeHolderF* _Right)
	{
		return (byte)(*(long* )self == *(long* )_Right ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualNodeHolder(NodeHolderF* self, NodeHolderF* _Right)
	{
		return (byte)((byte)(*(long* )self == *(long* )_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
	}

	internal unsafe static TreeNode* AllocateNodeAllocatorC(NodeAllocatorC* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (576460752303423487uL >= _Count)
			{
				result = @new(_Count * 32UL);
				if (null != result)
				{
					return (TreeNode* )result;
				}
			}

			aiuw();
			return (TreeNode* )0L;
		}

		return (TreeNode* )result;
	}

	/// <summary>
	/// 2305843009213693951 is ulong.MaxValue divided by 8 and rounded down, the same bound the
	/// 8-byte allocators below check.
	/// </summary>
	internal unsafe static ulong MaxValueVector(ValueVector* self)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static void NoopValueVectorRange(ValueVector* self, ValuePointer* first, ValuePointer* last)
	{
	}

	/// <summary>
	/// Allocates _Count pointer-sized slots, _Count * 8 bytes, under the same zero, bound and aiuw
	/// rules as the node allocators; 5 slots request 40 bytes.
	/// </summary>
	internal unsafe static ValuePointer* AllocateValueAllocator(ValueAllocator* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (2305843009213693951uL >= _Count)
			{
				result = @new(_Count * 8UL);
				if (null != result)
				{
					return (ValuePointer* )result;
				}
			}

			aiuw();
			return (ValuePointer* )0L;
		}

		return (ValuePointer* )result;
	}

	internal unsafe static Eigen.bjr* AsVectorHolderB(Eigen.bjr* self)
	{
		return self;
	}

	/// <summary>
	/// Stores only _Parg in the first field; InitValueVectorB works the same way.
	/// </summary>
	internal unsafe static NodeHolderF* InitNodeHolder(NodeHolderF* self, ValuePointer* _Parg, _Container_base0* _Pvector)
	{
		*(long* )self = (long)_Parg;
		return self;
	}

	internal unsafe static void NoopNodeHolder(NodeHolderF* self, NodeHolderF* other)
	{
	}

	/// <summary>
	/// Repeats the 32-byte rule of AllocateNodeAllocatorC for BlockAllocator.
	/// </summary>
	internal unsafe static TreeNode* AllocateBlockAllocator(BlockAllocator* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (576460752303423487uL >= _Count)
			{
				result = @new(_Count * 32UL);
				if (null != result)
				{
					return (TreeNode* )result;
				}
			}

			aiuw();
			return (TreeNode* )0L;
		}

		return (TreeNode* )result;
	}

	/// <summary>
	/// Repeats the 8-byte rule of AllocateValueAllocator for BufferFreer.
	/// </summary>
	internal unsafe static ValuePointer* AllocateBufferFreer(BufferFreer* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (2305843009213693951uL >= _Count)
			{
				result = @new(_Count * 8UL);
				if (null != result)
				{
					return (ValuePointer* )result;
				}
			}

			aiuw();
			return (ValuePointer* )0L;
		}

		return (ValuePointer* )result;
	}

	internal unsafe static ulong MaxValueAllocator(ValueAllocator* self)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static Eigen.PlainView* ToPlainView(Eigen.PlainSource* self)
	{
		return (Eigen.PlainView* )self;
	}

	/// <summary>
	/// _Off counts elements, not bytes: each step moves eight bytes, so an offset of 3 adds 24 to
	/// the stored pointer.
	/// </summary>
	internal unsafe static ValueVectorB* OffsetValueVector(ValueVectorB* self, long _Off)
	{
		*(long* )self = *(long* )self + _Off * 8L;
		return self;
	}

	/// <summary>
	/// Uses the same 8-byte rule as AllocateValueAllocator, for ValueAllocatorB.
	/// </summary>
	internal unsafe static ValuePointer* AllocateValueAllocatorB(ValueAllocatorB* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0uL)
		{
			if (2305843009213693951uL >= _Count)
			{
				result = @new(_Count * 8UL);
				if (null != result)
				{
					return (ValuePointer* )result;
				}
			}

			aiuw();
			return (ValuePointer* )0L;
		}

		return (ValuePointer* )result;
	}

	/// <summary>
	/// Reports the same 8-byte element limit as MaxValueAllocator and MaxValueVector.
	/// </summary>
	internal unsafe static ulong MaxBufferFreer(BufferFreer* _Al)
	{
		return 2305843009213693951uL;
	}
}
