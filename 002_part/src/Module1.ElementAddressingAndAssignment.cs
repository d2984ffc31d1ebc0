partial class Module1
{
/// <summary>
/// Returns a pointer into a buffer of doubles. The first pointer-sized field at a is read as the
/// base, and ConstantThree on cdt returns 3, so each index step moves three doubles. Because the
/// arithmetic is on a double pointer, the offset is scaled by eight bytes. For example, index 2
/// gives base plus 6 doubles, which is 48 bytes on. Nothing checks the index against a size.
/// </summary>
internal static unsafe double* ElementPtrByIndex(Eigen.Record24Item040* a, long index) => ConstantThree(((Eigen.@internal.cdt*)a)) * index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.cuy* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.adn* a) => 1;

/// <summary>
/// Builds a column-major address as base + stride * col + row, where the stride is whatever afsy
/// returns for the same object. For example, stride 4, row 1 and col 2 give base plus 9 doubles.
/// Swapping row and col changes the result unless the stride is 1.
/// </summary>
internal static unsafe double* ElementPtrByRowCol(Eigen.abj* a, long row, long col) => (afsy(((Eigen.PlanBase*)a)) * col + row) + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.ads* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.clz* a) => 1;

internal static unsafe long UnitSizeOne2(Eigen.clz* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dww* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.Record24Item001* a) => 1;

internal static unsafe Eigen.cmb* AsDenseBase(Eigen.dll* a) => ((Eigen.cmb*)a);

internal static unsafe long UnitSizeOne(Eigen.cip* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.cke* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.civ* a) => 1;

internal static unsafe Eigen.dwx* Identity(Eigen.dwx* a) => a;

/// <summary>
/// Unlike the direct accessors, this one goes through one extra level of indirection. The object at
/// a holds a pointer to a nested expression, and the address is computed from that nested object's
/// base and strides.
/// </summary>
internal static unsafe double* ElementPtrByRowColStrided(Eigen.czv* a, long row, long col)
{
// The nested object must already be set up before this call. A null pointer stored here would be
// dereferenced on the next line without any check.
Eigen.NativeRecord032* xpr = *(Eigen.NativeRecord032**)a;
// The row offset is scaled by the value ReturnUnitAdkDimension returns for the nested object. The
// column offset below is scaled by xde, so the two strides can differ.
long rowOffset = ReturnUnitAdkDimension(((Eigen.adk*)xpr)) * row;
// Result is the nested base + xde * col + rowOffset, counted in doubles, not bytes.
return (xde(((Eigen.adk*)xpr)) * col + rowOffset) + *(double**)xpr;
}

/// <summary>
/// Like ElementPtrByRowColStrided, this reads a pointer to a nested record and indexes from that
/// record's base rather than from a.
/// </summary>
internal static unsafe double* ElementPtrByIndexStrided(Eigen.czz* a, long index)
{
Eigen.NativeRecord008* data = *(Eigen.NativeRecord008**)a;
// UnitSizeOne on cpp returns 1, so the result is the nested base plus index doubles. Index 5
// therefore points five doubles past the start.
return UnitSizeOne(((Eigen.@internal.cpp*)data)) * index + *(double**)data;
}

internal static unsafe Eigen.due* Identity(Eigen.due* a) => a;

internal static unsafe Eigen.dwy* Identity(Eigen.dwy* a) => a;

internal static void NoOp()
{
}

internal static unsafe Eigen.duf* Identity(Eigen.duf* a) => a;

internal static unsafe Eigen.dwz* Identity(Eigen.dwz* a) => a;

internal static void NoOp2()
{
}

internal static unsafe Eigen.dxa* Identity(Eigen.dxa* a) => a;

internal static unsafe Eigen.dxb* Identity(Eigen.dxb* a) => a;

internal static unsafe Eigen.dxc* Identity(Eigen.dxc* a) => a;

internal static unsafe Eigen.dxd* Identity(Eigen.dxd* a) => a;

/// <summary>
/// Fixed step of 3. ElementPtrByIndex and InnerStrideOf reach the same value through the cdt
/// overload.
/// </summary>
internal static unsafe long ConstantThree(Eigen.dfz* a) => 3;

internal static unsafe Eigen.bgv* AsBaseMatrix(Eigen.dkw* a) => ((Eigen.bgv*)a);

internal static unsafe long UnitSizeOne(Eigen.dvb* a) => 1;

/// <summary>
/// Forwards the object, the source record and the index to afzy. It then returns the same pointer
/// a, so calls can be chained.
/// </summary>
internal static unsafe Eigen.dup* AssignAtIndex(Eigen.dup* a, Eigen.NativeRecord007* xpr, long i)
{
afzy(((Eigen.@internal.dyc*)a), xpr, i);
return a;
}

internal static unsafe Eigen.dxe* Identity(Eigen.dxe* a) => a;

internal static unsafe Eigen.dxf* Identity(Eigen.dxf* a) => a;

internal static unsafe Eigen.dxg* Identity(Eigen.dxg* a) => a;

/// <summary>
/// Calls agex three times with the same destination and source, for indices 0, 1 and 2 in that
/// order. CopyTrailingColumns covers the indices from 1 onward, and CopyLastColumn covers only 2.
/// </summary>
internal static unsafe void CopyAllColumns(Eigen.dbj* dst, Eigen.NativeRecord021* src)
{
agex(dst, 0, ((Eigen.cug*)src));

agex(dst, 1, ((Eigen.cug*)src));

agex(dst, 2, ((Eigen.cug*)src));
}

/// <summary>
/// Unit-stride linear access: the result is simply base + index doubles, with no stride lookup and
/// no bounds check.
/// </summary>
internal static unsafe double* ElementPtrByIndexContiguous(Eigen.Record24Item072* a, long index) => index + *(double**)a;

internal static unsafe Eigen.NativeRecord033* AsBaseArray(Eigen.bya* a) => ((Eigen.NativeRecord033*)a);

internal static unsafe long UnitSizeOne(Eigen.@internal.cdl* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dwv* a) => 1;

/// <summary>
/// Inner stride comes from ConstantThree on cdt, so it is always 3, the same step ElementPtrByIndex
/// uses.
/// </summary>
internal static unsafe long InnerStrideOf(Eigen.dxo* a) => ConstantThree(((Eigen.@internal.cdt*)a));

internal static unsafe long UnitSizeOne(Eigen.Record24Item106* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dli* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.asg* a) => 1;

/// <summary>
/// Returns the value afsy gives for the object. This is the same stride that ElementPtrByRowCol
/// multiplies by the column index.
/// </summary>
internal static unsafe long OuterStrideOf(Eigen.asg* a) => afsy(((Eigen.PlanBase*)a));

/// <summary>
/// The stride is UnitSizeOne on cpp, which is 1, so the pointer is base + index, the same as
/// ElementPtrByIndexContiguous.
/// </summary>
internal static unsafe double* ElementPtrByIndexPacked(Eigen.Record24Item028* a, long index) => (UnitSizeOne(((Eigen.@internal.cpp*)a)) * index) + *(double**)a;

internal static unsafe Eigen.NativeRecord008* AsCoeffBase(Eigen.cyk* a) => ((Eigen.NativeRecord008*)a);

internal static long UnitSizeOne() => 1;

internal static long UnitSizeOne2() => 1;

internal static unsafe long UnitSizeOne(Eigen.@internal.cpw* a) => 1;

internal static unsafe Eigen.djp* Identity(Eigen.djp* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dlz* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dma* a) => 1;

internal static unsafe Eigen.dxp* Identity(Eigen.dxp* a) => a;

internal static unsafe Eigen.dxq* Identity(Eigen.dxq* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dmr* a) => 1;

internal static unsafe Eigen.dko* Identity(Eigen.dko* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dmw* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dmx* a) => 1;

internal static unsafe Eigen.dkg* Identity(Eigen.dkg* a) => a;

internal static unsafe Eigen.dkq* Identity(Eigen.dkq* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dnb* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dnc* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dnd* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.dne* a) => 1;

internal static unsafe Eigen.dkt* Identity(Eigen.dkt* a) => a;

internal static unsafe long ConstantThree(Eigen.dng* a) => 3;

internal static unsafe long UnitSizeOne(Eigen.dms* a) => 1;

/// <summary>
/// Performs the same afzy call as AssignAtIndex, for a different record type. It returns a so that
/// assignments can be chained.
/// </summary>
internal static unsafe Eigen.NativeRecord076* AssignAtIndexChained(Eigen.NativeRecord076* a, Eigen.NativeRecord007* xpr, long i)
{
afzy(((Eigen.@internal.dyc*)a), xpr, i);
return a;
}

internal static unsafe Eigen.dxs* Identity(Eigen.dxs* a) => a;

internal static unsafe Eigen.dxt* Identity(Eigen.dxt* a) => a;

internal static unsafe Eigen.dxu* Identity(Eigen.dxu* a) => a;

/// <summary>
/// Runs agex only for indices 1 and 2, in that order. Index 0 is left untouched, unlike in
/// CopyAllColumns.
/// </summary>
internal static unsafe void CopyTrailingColumns(Eigen.dbj* dst, Eigen.NativeRecord021* src)
{
agex(dst, 1, ((Eigen.cug*)src));

agex(dst, 2, ((Eigen.cug*)src));
}

internal static unsafe long UnitSizeOne(Eigen.@internal.ccq* a) => 1;

/// <summary>
/// Returns 3 without reading a. The overloads for dfz, dng, dbg, ebo and drp do the same.
/// </summary>
internal static unsafe long ConstantThree(Eigen.@internal.cdt* a) => 3;

internal static unsafe long OuterStrideOf2(Eigen.asg* a) => afsy(((Eigen.PlanBase*)a));

/// <summary>
/// Delegates to UnitSizeOne on cpp, so the packed stride is 1.
/// </summary>
internal static unsafe long PackedStrideOf(Eigen.dxz* a) => UnitSizeOne(((Eigen.@internal.cpp*)a));

internal static unsafe Eigen.czs* AsSparseView(Eigen.dlw* a) => ((Eigen.czs*)a);

internal static unsafe Eigen.czv* AsStridedView(Eigen.dlx* a) => ((Eigen.czv*)a);

internal static unsafe Eigen.czw* AsMapView(Eigen.dly* a) => ((Eigen.czw*)a);

internal static unsafe long UnitSizeOne(Eigen.czy* a) => 1;

internal static unsafe Eigen.czy* AsBlockView(Eigen.dlz* a) => ((Eigen.czy*)a);

internal static unsafe long UnitSizeOne(Eigen.czz* a) => 1;

internal static unsafe Eigen.czz* AsDiagonalView(Eigen.dma* a) => ((Eigen.czz*)a);

internal static unsafe Eigen.dya* Identity(Eigen.dya* a) => a;

internal static unsafe Eigen.dyb* Identity(Eigen.dyb* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dal* a) => 1;

internal static unsafe Eigen.dal* AsTransposeView(Eigen.dmr* a) => ((Eigen.dal*)a);

internal static unsafe long UnitSizeOne(Eigen.dhz* a) => 1;

internal static unsafe Eigen.dat* AsReverseView(Eigen.dmv* a) => ((Eigen.dat*)a);

internal static unsafe long UnitSizeOne(Eigen.daw* a) => 1;

internal static unsafe Eigen.daw* AsRowView(Eigen.dmw* a) => ((Eigen.daw*)a);

internal static unsafe long UnitSizeOne(Eigen.dax* a) => 1;

internal static unsafe Eigen.dax* AsColumnView(Eigen.dmx* a) => ((Eigen.dax*)a);

internal static unsafe Eigen.day* AsSelfAdjointView(Eigen.dna* a) => ((Eigen.day*)a);

internal static unsafe long UnitSizeOne(Eigen.dbb* a) => 1;

internal static unsafe Eigen.dbb* AsTriangularView(Eigen.dnb* a) => ((Eigen.dbb*)a);

internal static unsafe long UnitSizeOne(Eigen.dbc* a) => 1;

internal static unsafe Eigen.dbc* AsUpperView(Eigen.dnc* a) => ((Eigen.dbc*)a);

internal static unsafe long UnitSizeOne(Eigen.dbe* a) => 1;

internal static unsafe Eigen.dbe* AsLowerView(Eigen.dnd* a) => ((Eigen.dbe*)a);

internal static unsafe long UnitSizeOne(Eigen.dbf* a) => 1;

internal static unsafe Eigen.dbf* AsPermutedView(Eigen.dne* a) => ((Eigen.dbf*)a);

internal static unsafe long ConstantThree(Eigen.dbg* a) => 3;

internal static unsafe Eigen.dbg* AsCwiseView(Eigen.dng* a) => ((Eigen.dbg*)a);

/// <summary>
/// Calls agex for index 2 alone. The earlier entries 0 and 1 are not visited.
/// </summary>
internal static unsafe void CopyLastColumn(Eigen.dbj* dst, Eigen.NativeRecord021* src)
{
agex(dst, 2, ((Eigen.cug*)src));
}

internal static unsafe long UnitSizeOne(Eigen.@internal.cpp* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.Record24Item027* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.Record24Item038* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.Record24Item046* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.Record24Item048* a) => 1;

internal static unsafe void ApplyPair(Eigen.bwq* a, Eigen.dkf* other)
{
}

internal static unsafe void ApplyColumnPair(Eigen.dbj* a, Eigen.NativeRecord021* other)
{
}

internal static unsafe void ApplyBlockPair(Eigen.dbk* a, Eigen.ckl* other)
{
}

internal static unsafe long UnitSizeOne(Eigen.@internal.cnq* a) => 1;

/// <summary>
/// Both RowsOf and ColsOf delegate to UnitSizeOne on cnq, which returns 1. The shape reported for
/// dyl is therefore 1 by 1.
/// </summary>
internal static unsafe long RowsOf(Eigen.dyl* a) => UnitSizeOne(((Eigen.@internal.cnq*)a));

internal static unsafe long ColsOf(Eigen.dyl* a) => UnitSizeOne(((Eigen.@internal.cnq*)a));

internal static unsafe void NoOp(Eigen.dym* a)
{
}

internal static unsafe Eigen.dyn* Identity(Eigen.dyn* a) => a;

internal static unsafe Eigen.dyo* Identity(Eigen.dyo* a) => a;

/// <summary>
/// Hands the source, reinterpreted as cvc, to ahjx, with the destination passed second. It then
/// returns dst so the result can be used in a chained expression.
/// </summary>
internal static unsafe Eigen.ShapeInfo* AssignFromOther(Eigen.ShapeInfo* dst, Eigen.cvd* other)
{
ahjx(((Eigen.@internal.cvc*)other), dst);
return dst;
}

/// <summary>
/// Reinterprets a as bqj and passes it to agwk together with the destination. Nothing is returned.
/// </summary>
internal static unsafe void ApplyToDense(Eigen.bth* a, Eigen.ShapeInfo* dst) => agwk(((Eigen.@internal.bqj*)a), dst);

/// <summary>
/// Follows the same pattern as AssignFromOther: the source goes first to ahkc and the destination
/// second, and dst is returned.
/// </summary>
internal static unsafe Eigen.fa* AssignFromOtherTransposed(Eigen.fa* dst, Eigen.cvn* other)
{
ahkc(((Eigen.@internal.cvm*)other), dst);
return dst;
}

internal static unsafe void CopyPointer(std.ValueAllocatorB* a, std.ValuePointer* _Ptr)
{
}

/// <summary>
/// Both arguments are reinterpreted before the call: a as vq and other as dzw. They are passed to
/// ahls in the same order as the parameters.
/// </summary>
internal static unsafe void ApplyToVector(Eigen.tq* a, Eigen.dyw* other) => ahls(((Eigen.vq*)a), ((Eigen.dzw*)other));

/// <summary>
/// Here the argument order is reversed: other, reinterpreted as tq, goes first to agin, and a,
/// reinterpreted as bui, goes second.
/// </summary>
internal static unsafe void ApplyFromVector(Eigen.bvg* a, Eigen.vf* other) => agin(((Eigen.tq*)other), ((Eigen.bui*)a));

/// <summary>
/// Passes a, the destination and the scalar pointer straight to agws. alpha is passed by pointer,
/// so it must stay valid for the whole call.
/// </summary>
internal static unsafe void ScaleAndApply(Eigen.bqb* a, Eigen.fm* dst, double* alpha) => agws(a, dst, alpha);

/// <summary>
/// Reinterprets a as che before calling ahkj. The destination and alpha pointer are passed through
/// unchanged.
/// </summary>
internal static unsafe void ScaleAndApplyDense(Eigen.chi* a, Eigen.PlanBase* dst, double* alpha) => ahkj(((Eigen.che*)a), dst, alpha);

/// <summary>
/// The target is reinterpreted as a plain double pointer and the source as a pointer to a 128-bit
/// vector of two doubles. Both are then passed to aipi.
/// </summary>
internal static unsafe void StorePacket(std.EncodingView* to, Eigen.@internal.Packet1cd* from) => aipi(((double*)to), ((__m128d*)from));

internal static unsafe void NoOpAssign(Eigen.bna* a, Eigen.chr* other)
{
}

internal static unsafe void NoOpAssign(Eigen.ts* a, Eigen.chs* other)
{
}

internal static unsafe void NoOpAssign(Eigen.bns* a, Eigen.cyn* other)
{
}

/// <summary>
/// Calls ajca with the fixed pair 0, 0 and the source. It returns the same address as a,
/// reinterpreted as bnb.
/// </summary>
internal static unsafe Eigen.bnb* AssignBlock(Eigen.bou* a, Eigen.dir* other)
{
ajca(((Eigen.egq*)a), 0, 0, other);
return ((Eigen.bnb*)a);
}

internal static unsafe void NoOpAssign(Eigen.bnt* a, Eigen.chx* other)
{
}

internal static unsafe void NoOpAssign(Eigen.bnt* a, Eigen.btt* other)
{
}

/// <summary>
/// Calls ajcb three times with the index pairs (0, 0), (2, 0) and (1, 1), in that order, each with
/// the same source. It returns a reinterpreted as bnd. AssignTriangularCopy and AssignTriangularAlt
/// make the identical three calls but return nothing.
/// </summary>
internal static unsafe Eigen.bnd* AssignTriangular(Eigen.bow* a, Eigen.bow* other)
{
ajcb(((Eigen.egr*)a), 0, 0, other);
ajcb(((Eigen.egr*)a), 2, 0, other);
ajcb(((Eigen.egr*)a), 1, 1, other);
return ((Eigen.bnd*)a);
}

/// <summary>
/// Uses ajch instead of ajca, with the fixed pair 0, 0. The returned pointer is a reinterpreted as
/// bnb, the same type AssignBlock returns.
/// </summary>
internal static unsafe Eigen.bnb* AssignBlockFrom(Eigen.bns* a, Eigen.bou* other)
{
ajch(((Eigen.egq*)a), 0, 0, other);
return ((Eigen.bnb*)a);
}

/// <summary>
/// Both operands are reinterpreted as NativeRecord032 and passed to agjd. The left operand is
/// returned, which makes it both an input and the destination.
/// </summary>
internal static unsafe Eigen.NativeRecord032* MultiplyAssign(Eigen.wy* a, Eigen.wy* other)
{
agjd(((Eigen.NativeRecord032*)a), ((Eigen.NativeRecord032*)other));
return ((Eigen.NativeRecord032*)a);
}

/// <summary>
/// Dense variant of MultiplyAssign: the reinterpretation is NativeRecord050 and the call goes to
/// agje, returning a.
/// </summary>
internal static unsafe Eigen.NativeRecord050* MultiplyAssignDense(Eigen.cua* a, Eigen.cua* other)
{
agje(((Eigen.NativeRecord050*)a), ((Eigen.NativeRecord050*)other));
return ((Eigen.NativeRecord050*)a);
}

/// <summary>
/// The outer argument is ignored. ajbm receives inner in its first index slot and a constant 0 in
/// its second.
/// </summary>
internal static unsafe void ApplyOuterInner(Eigen.bbb* a, long outer, long inner, Eigen.duf* other) => ajbm(a, inner, 0, other);

/// <summary>
/// Reinterprets a as KernelBase and other as NativeRecord050 for agjf. The returned pointer is a,
/// in its KernelBase form.
/// </summary>
internal static unsafe Eigen.KernelBase* AddAssign(Eigen.ayo* a, Eigen.cua* other)
{
agjf(((Eigen.KernelBase*)a), ((Eigen.NativeRecord050*)other));
return ((Eigen.KernelBase*)a);
}

/// <summary>
/// The mirror of AddAssign, with the types swapped: a is NativeRecord050 and other is KernelBase.
/// The call goes to agjg, and a is returned.
/// </summary>
internal static unsafe Eigen.NativeRecord050* SubtractAssign(Eigen.cua* a, Eigen.ayo* other)
{
agjg(((Eigen.NativeRecord050*)a), ((Eigen.KernelBase*)other));
return ((Eigen.NativeRecord050*)a);
}

/// <summary>
/// Passes inner before outer, which is the reverse of this method's parameter order. Callers supply
/// (outer, inner) while agxi receives (inner, outer).
/// </summary>
internal static unsafe void ApplyOuterInnerFirst(Eigen.dza* a, long outer, long inner, Eigen.dch* other) => agxi(((Eigen.czs*)a), inner, outer, other);

/// <summary>
/// Uses the same swapped index order as ApplyOuterInnerFirst, with a reinterpreted as czv and the
/// call going to agxj.
/// </summary>
internal static unsafe void ApplyOuterInnerSecond(Eigen.dzb* a, long outer, long inner, Eigen.mp* other) => agxj(((Eigen.czv*)a), inner, outer, other);

/// <summary>
/// Has the same signature and argument order as ApplyOuterInnerSecond, but forwards to ajbn instead
/// of agxj.
/// </summary>
internal static unsafe void ApplyOuterInnerSecondChecked(Eigen.dzb* a, long outer, long inner, Eigen.mp* other) => ajbn(((Eigen.czv*)a), inner, outer, other);

/// <summary>
/// Visits the half-open range from start up to, but not including, end. For example, start 2 and
/// end 5 call agxm for indices 2, 3 and 4. If end is not greater than start, nothing is called.
/// </summary>
internal static unsafe void CopyRange(Eigen.NativeRecord008* src, Eigen.czy* dst, long start, long end)
{
for (long dst_idx = start; dst_idx < end; dst_idx = (dst_idx + 1))
{
// The destination is passed first and the source second, which is the reverse of this method's
// parameter order. The source is reinterpreted as ctz on each pass.
agxm(dst, dst_idx, ((Eigen.ctz*)src));
}
}

/// <summary>
/// Keeps the inner-then-outer argument order of the other ApplyOuterInner variants, here
/// reinterpreting a as dat for agxp.
/// </summary>
internal static unsafe void ApplyOuterInnerThird(Eigen.dzc* a, long outer, long inner, Eigen.dko* other) => agxp(((Eigen.dat*)a), inner, outer, other);

internal static unsafe void ApplyOuterInnerFourth(Eigen.dzd* a, long outer, long inner, Eigen.dkq* other) => agxq(((Eigen.day*)a), inner, outer, other);

internal static unsafe void ApplyOuterInnerFifth(Eigen.dze* a, long outer, long inner, Eigen.dkt* other) => agxr(((Eigen.dbg*)a), inner, outer, other);

internal static unsafe double* AsDoublePtr(Eigen.bpb* a) => ((double*)a);

internal static unsafe Eigen.bui* AsBuiAccess(Eigen.bsz* a) => ((Eigen.bui*)a);

/// <summary>
/// Returns inner unchanged and ignores both the object and outer. ZeroIndex, just below, pairs with
/// it by returning 0.
/// </summary>
internal static unsafe long InnerIndex(Eigen.dzf* a, long outer, long inner) => inner;

internal static unsafe long ZeroIndex(Eigen.dzf* a, long outer, long inner) => 0;

internal static unsafe Eigen.czb* AsCzbView(Eigen.dli* a) => ((Eigen.czb*)a);

/// <summary>
/// Returns the constant 1.0 without reading the record.
/// </summary>
internal static unsafe double UnitValue(Eigen.NativeRecord028* a) => 1;

internal static unsafe Eigen.NativeRecord032* Identity(Eigen.NativeRecord032* x) => x;

internal static unsafe double UnitValue(Eigen.NativeRecord032* a) => 1;

internal static unsafe long ZeroIndexAlt(Eigen.dzh* a, long outer, long inner) => 0;

internal static unsafe long InnerIndexAlt(Eigen.dzh* a, long outer, long inner) => inner;

/// <summary>
/// The destination here is the second parameter b. It receives agpp with a reinterpreted as
/// NativeRecord005, and b is returned. AssignIndexedBlock makes the same agpp call with the
/// destination first.
/// </summary>
internal static unsafe Eigen.dzi* AssignIndexed(Eigen.aeq* a, Eigen.dzi* b, long i)
{
agpp(((Eigen.@internal.edf*)b), ((Eigen.NativeRecord005*)a), i);
return b;
}

internal static unsafe long InnerIndexThird(Eigen.dzj* a, long outer, long inner) => inner;

internal static unsafe long ZeroIndexThird(Eigen.dzj* a, long outer, long inner) => 0;

/// <summary>
/// Another unit-stride accessor: base + index doubles.
/// </summary>
internal static unsafe double* ElementPtrByIndexLinear(Eigen.Record24Item102* a, long index) => index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.cvp* a) => 1;

/// <summary>
/// Row-major addressing: the stride from agox multiplies the row, and col is added directly. With
/// stride 3, row 1 and col 2, the result is base plus 5.
/// </summary>
internal static unsafe double* ElementPtrByRowColDense(Eigen.cme* a, long row, long col) => (agox(((Eigen.cjx*)a)) * row + col) + *(double**)a;

internal static unsafe double* ElementPtrByIndexDense(Eigen.cme* a, long index) => index + *(double**)a;

/// <summary>
/// Linear index scaled by the stride agmz returns. ElementPtrByIndexOuterAlt computes the same
/// expression for Record24Item038.
/// </summary>
internal static unsafe double* ElementPtrByIndexOuter(Eigen.Record24Item039* a, long index) => (agmz(((Eigen.@internal.cqb*)a)) * index) + *(double**)a;

internal static unsafe double* ElementPtrByIndexOuterAlt(Eigen.Record24Item038* a, long index) => (agmz(((Eigen.@internal.cqb*)a)) * index) + *(double**)a;

internal static unsafe Eigen.NativeRecord014* AsCisView(Eigen.cyy* a) => ((Eigen.NativeRecord014*)a);

/// <summary>
/// Column-major addressing: the stride from agoy multiplies col, and row is added directly. This is
/// the opposite of ElementPtrByRowColDense.
/// </summary>
internal static unsafe double* ElementPtrByRowColMapped(Eigen.cmi* a, long row, long col) => (agoy(((Eigen.ckd*)a)) * col + row) + *(double**)a;

internal static unsafe double* ElementPtrByIndexMapped(Eigen.cmi* a, long index) => index + *(double**)a;

/// <summary>
/// The step is UnitSizeOne on cqf, which is 1, so this equals base + index.
/// </summary>
internal static unsafe double* ElementPtrByIndexBlock(Eigen.Record24Item047* a, long index) => (UnitSizeOne(((Eigen.@internal.cqf*)a)) * index) + *(double**)a;

internal static unsafe double* ElementPtrByIndexBlockAlt(Eigen.Record24Item046* a, long index) => (UnitSizeOne(((Eigen.@internal.cqf*)a)) * index) + *(double**)a;

internal static unsafe Eigen.NativeRecord018* AsChyView(Eigen.czf* a) => ((Eigen.NativeRecord018*)a);

/// <summary>
/// Row-major like ElementPtrByRowColDense, but the row stride is taken from agoz.
/// </summary>
internal static unsafe double* ElementPtrByRowColTransposed(Eigen.cml* a, long row, long col) => (agoz(((Eigen.ckh*)a)) * row + col) + *(double**)a;

internal static unsafe double* ElementPtrByIndexTransposed(Eigen.cml* a, long index) => index + *(double**)a;

/// <summary>
/// Scales the linear index by the value agnl returns. The Alt overload below computes the same
/// expression for Record24Item048.
/// </summary>
internal static unsafe double* ElementPtrByIndexDiagonal(Eigen.Record24Item049* a, long index) => (agnl(((Eigen.@internal.cqh*)a)) * index) + *(double**)a;

internal static unsafe double* ElementPtrByIndexDiagonalAlt(Eigen.Record24Item048* a, long index) => (agnl(((Eigen.@internal.cqh*)a)) * index) + *(double**)a;

internal static unsafe Eigen.NativeRecord019* AsChzView(Eigen.czj* a) => ((Eigen.NativeRecord019*)a);

/// <summary>
/// Row-major with fixed strides taken from the ebo overloads shown in this class: 3 per row and 1
/// per column.
/// </summary>
internal static unsafe double* ElementPtrByRowColStrided2(Eigen.cmm* a, long row, long col)
{
long rowOffset = ConstantThree(((Eigen.ebo*)a)) * row;
// For example, row 2 and col 1 give 3 * 2 + 1 * 1 = 7 doubles past the base.
return (UnitSizeOne2(((Eigen.ebo*)a)) * col + rowOffset) + *(double**)a;
}

internal static unsafe double* ElementPtrByIndexStrided2(Eigen.cmm* a, long index) => index + *(double**)a;

/// <summary>
/// Linear index scaled by agnp. OuterStrideOfEbp returns the same function's value for ebp objects.
/// </summary>
internal static unsafe double* ElementPtrByIndexRowMajor(Eigen.Record16Item053* a, long index) => (agnp(((Eigen.@internal.cql*)a)) * index) + *(double**)a;

internal static unsafe double* ElementPtrByIndexRowMajorAlt(Eigen.Record16Item052* a, long index) => (agnp(((Eigen.@internal.cql*)a)) * index) + *(double**)a;

internal static unsafe Eigen.NativeRecord021* AsCiwView(Eigen.czo* a) => ((Eigen.NativeRecord021*)a);

internal static unsafe long InnerIndexFourth(Eigen.dzk* a, long outer, long inner) => inner;

internal static unsafe long OuterIndexFourth(Eigen.dzk* a, long outer, long inner) => outer;

internal static unsafe long InnerIndexFifth(Eigen.dzl* a, long outer, long inner) => inner;

internal static unsafe long OuterIndexFifth(Eigen.dzl* a, long outer, long inner) => outer;

/// <summary>
/// Returns 2 without reading a. The UnitSizeOne overload for dmg beside it returns 1.
/// </summary>
internal static unsafe long ConstantTwo(Eigen.dmg* a) => 2;

internal static unsafe long UnitSizeOne(Eigen.dmg* a) => 1;

internal static unsafe Eigen.cyo* AsCyoView(Eigen.cxn* a) => ((Eigen.cyo*)a);

internal static unsafe long UnitSizeOne(Eigen.Record24Item015* a) => 1;

/// <summary>
/// Mirrors AssignIndexed: b is the destination and is returned, while a is reinterpreted as
/// NativeRecord002 for agpq. AssignIndexedDiagonal makes the same agpq call with the destination
/// first.
/// </summary>
internal static unsafe Eigen.dzm* AssignIndexedAlt(Eigen.diy* a, Eigen.dzm* b, long i)
{
agpq(((Eigen.@internal.edg*)b), ((Eigen.NativeRecord002*)a), i);
return b;
}

internal static unsafe Eigen.aah* AsAahView(Eigen.cxp* a) => ((Eigen.aah*)a);

internal static unsafe long InnerIndexSixth(Eigen.dzn* a, long outer, long inner) => inner;

internal static unsafe long OuterIndexSixth(Eigen.dzn* a, long outer, long inner) => outer;

internal static unsafe long InnerIndexSeventh(Eigen.dzo* a, long outer, long inner) => inner;

internal static unsafe long OuterIndexSeventh(Eigen.dzo* a, long outer, long inner) => outer;

internal static unsafe long InnerIndexEighth(Eigen.dzp* a, long outer, long inner) => inner;

internal static unsafe long OuterIndexEighth(Eigen.dzp* a, long outer, long inner) => outer;

internal static unsafe Eigen.dup* AsDupView(Eigen.dzs* a) => ((Eigen.dup*)a);

internal static unsafe Eigen.dvi* AsDviView(Eigen.dzt* a) => ((Eigen.dvi*)a);

internal static unsafe Eigen.dvj* AsDvjView(Eigen.dzu* a) => ((Eigen.dvj*)a);

internal static void NoOp3()
{
}

internal static unsafe Eigen.dyv* AsDyvView(Eigen.dzx* a) => ((Eigen.dyv*)a);

internal static unsafe Eigen.dyv* AsDyvViewAlt(Eigen.dzx* a) => ((Eigen.dyv*)a);

internal static unsafe Eigen.dws* AsDwsView(Eigen.dzy* a) => ((Eigen.dws*)a);

/// <summary>
/// Makes the single ajca call at 0, 0 that AssignBlock makes, with the source reinterpreted as dir,
/// but returns nothing.
/// </summary>
internal static unsafe void AssignBlockColumn(Eigen.bnb* dst, Eigen.NativeRecord036* src)
{
ajca(((Eigen.egq*)dst), 0, 0, ((Eigen.dir*)src));
}

internal static unsafe void AssignTriangularCopy(Eigen.bnd* dst, Eigen.bnd* src)
{
ajcb(((Eigen.egr*)dst), 0, 0, ((Eigen.bow*)src));

ajcb(((Eigen.egr*)dst), 2, 0, ((Eigen.bow*)src));

ajcb(((Eigen.egr*)dst), 1, 1, ((Eigen.bow*)src));
}

/// <summary>
/// Uses ajch at 0, 0 like AssignBlockFrom. The destination is returned as is, with no
/// reinterpretation.
/// </summary>
internal static unsafe Eigen.bnb* AssignBlockCopy(Eigen.bnb* dst, Eigen.bnb* other)
{
ajch(((Eigen.egq*)dst), 0, 0, ((Eigen.bou*)other));
return dst;
}

internal static unsafe double* AsDoublePtrAlt(Eigen.dqu* a) => ((double*)a);

internal static unsafe long UnitSizeOne(Eigen.ebg* a) => 1;

internal static unsafe double* ElementPtrByIndexCod(Eigen.cod* a, long index) => index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.ebi* a) => 1;

/// <summary>
/// Outer stride comes from agox, the same function that scales rows in ElementPtrByRowColDense.
/// OuterStrideOfEbiAlt computes the same value.
/// </summary>
internal static unsafe long OuterStrideOfEbi(Eigen.ebi* a) => agox(((Eigen.cjx*)a));

internal static unsafe long UnitSizeOne2(Eigen.ebi* a) => 1;

internal static unsafe long OuterStrideOfEbj(Eigen.ebj* a) => agmz(((Eigen.@internal.cqb*)a));

internal static unsafe double* ElementPtrByIndexCoi(Eigen.coi* a, long index) => index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.ebk* a) => 1;

internal static unsafe long UnitSizeOne2(Eigen.ebk* a) => 1;

internal static unsafe long OuterStrideOfEbk(Eigen.ebk* a) => agoy(((Eigen.ckd*)a));

/// <summary>
/// Delegates to UnitSizeOne on cqf, so the outer stride reported for ebl is 1.
/// </summary>
internal static unsafe long OuterStrideOfEbl(Eigen.ebl* a) => UnitSizeOne(((Eigen.@internal.cqf*)a));

internal static unsafe double* ElementPtrByIndexCon(Eigen.con* a, long index) => index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.ebm* a) => 1;

internal static unsafe long OuterStrideOfEbm(Eigen.ebm* a) => agoz(((Eigen.ckh*)a));

internal static unsafe long UnitSizeOne2(Eigen.ebm* a) => 1;

internal static unsafe long OuterStrideOfEbn(Eigen.ebn* a) => agnl(((Eigen.@internal.cqh*)a));

internal static unsafe double* ElementPtrByIndexCoq(Eigen.coq* a, long index) => index + *(double**)a;

internal static unsafe long UnitSizeOne(Eigen.ebo* a) => 1;

internal static unsafe long ConstantThree(Eigen.ebo* a) => 3;

internal static unsafe long UnitSizeOne2(Eigen.ebo* a) => 1;

internal static unsafe long OuterStrideOfEbp(Eigen.ebp* a) => agnp(((Eigen.@internal.cql*)a));

internal static unsafe long ConstantTwo(Eigen.cxs* a) => 2;

internal static unsafe long UnitSizeOne(Eigen.cxs* a) => 1;

/// <summary>
/// Unlike the other As accessors, which only reinterpret a, this one reads the pointer stored at a
/// and returns it. A null or unset field would be dereferenced here.
/// </summary>
internal static unsafe Eigen.cjr* AsCjrView(Eigen.djx* a) => *(Eigen.cjr**)a;

internal static unsafe Eigen.ebq* Identity(Eigen.ebq* a) => a;

internal static unsafe Eigen.ebs* Identity(Eigen.ebs* a) => a;

internal static unsafe long UnitSizeOne(Eigen.dsr* a) => 1;

internal static unsafe long ConstantThree(Eigen.drp* a) => 3;

internal static unsafe Eigen.dyw* Identity(Eigen.dyw* a) => a;

internal static unsafe Eigen.ebu* Identity(Eigen.ebu* a) => a;

/// <summary>
/// Same agpp call as AssignIndexed, but the destination comes first and the source record is passed
/// through without a cast. Returns a.
/// </summary>
internal static unsafe Eigen.dzi* AssignIndexedBlock(Eigen.dzi* a, Eigen.NativeRecord005* xpr, long i)
{
agpp(((Eigen.@internal.edf*)a), xpr, i);
return a;
}

/// <summary>
/// Counterpart of AssignIndexedAlt with the destination first. It forwards to agpq and returns a.
/// </summary>
internal static unsafe Eigen.dzm* AssignIndexedDiagonal(Eigen.dzm* a, Eigen.NativeRecord002* xpr, long i)
{
agpq(((Eigen.@internal.edg*)a), xpr, i);
return a;
}

internal static unsafe void AssignBlockColumnAlt(Eigen.bnb* dst, Eigen.NativeRecord036* src)
{
ajca(((Eigen.egq*)dst), 0, 0, ((Eigen.dir*)src));
}

internal static unsafe void NoOpAssign(Eigen.bnb* dst, Eigen.NativeRecord036* src)
{
}

internal static unsafe void AssignTriangularAlt(Eigen.bnd* dst, Eigen.bnd* src)
{
ajcb(((Eigen.egr*)dst), 0, 0, ((Eigen.bow*)src));

ajcb(((Eigen.egr*)dst), 2, 0, ((Eigen.bow*)src));

ajcb(((Eigen.egr*)dst), 1, 1, ((Eigen.bow*)src));
}

internal static unsafe void NoOpAssign(Eigen.bnd* dst, Eigen.bnd* src)
{
}

/// <summary>
/// b is the destination: it is reinterpreted as eeh for agsa, with a cast to NativeRecord053 and
/// the index passed along. b is returned for chaining.
/// </summary>
internal static unsafe Eigen.NativeRecord012* AssignIndexedCfq(Eigen.cfq* a, Eigen.NativeRecord012* b, long i)
{
agsa(((Eigen.@internal.eeh*)b), ((Eigen.NativeRecord053*)a), i);
return b;
}

internal static unsafe double* AsDoublePtrCnu(Eigen.cnu* a) => ((double*)a);

internal static unsafe long UnitSizeOne(Eigen.@internal.cpu* a) => 1;

internal static unsafe long UnitSizeOne(Eigen.cjx* a) => 1;

internal static unsafe long OuterStrideOfEbiAlt(Eigen.ebi* a) => agox(((Eigen.cjx*)a));

/// <summary>
/// Follows the same destination-second pattern, forwarding to agry with a reinterpreted as
/// NativeRecord013.
/// </summary>
internal static unsafe Eigen.ecm* AssignIndexedCto(Eigen.cto* a, Eigen.ecm* b, long i)
{
agry(((Eigen.@internal.eef*)b), ((Eigen.NativeRecord013*)a), i);
return b;
}

internal static unsafe Eigen.NativeRecord066* AssignIndexedDqy(Eigen.dqy* a, Eigen.NativeRecord066* b, long i)
{
agrx(((Eigen.@internal.eee*)b), ((Eigen.cvt*)a), i);
return b;
}

internal static unsafe double* AsDoublePtrDra(Eigen.dra* a) => ((double*)a);

internal static unsafe long UnitSizeOne(Eigen.ckd* a) => 1;

internal static unsafe long OuterStrideOfEbkAlt(Eigen.ebk* a) => agoy(((Eigen.ckd*)a));

/// <summary>
/// Both this method and AssignIndexedCtqAlt take a ctq source reinterpreted as NativeRecord017.
/// This one forwards to agsc, and the Alt version forwards to agrz with a different destination
/// type.
/// </summary>
internal static unsafe Eigen.eco* AssignIndexedCtq(Eigen.ctq* a, Eigen.eco* b, long i)
{
agsc(((Eigen.@internal.eej*)b), ((Eigen.NativeRecord017*)a), i);
return b;
}

internal static unsafe Eigen.ecp* AssignIndexedCtqAlt(Eigen.ctq* a, Eigen.ecp* b, long i)
{
agrz(((Eigen.@internal.eeg*)b), ((Eigen.NativeRecord017*)a), i);
return b;
}

internal static unsafe long UnitSizeOne(Eigen.@internal.cqf* a) => 1;

/// <summary>
/// b receives agsb with a reinterpreted as cwe and is returned.
/// </summary>
internal static unsafe Eigen.NativeRecord067* AssignIndexedDfa(Eigen.dfa* a, Eigen.NativeRecord067* b, long i)
{
agsb(((Eigen.@internal.eei*)b), ((Eigen.cwe*)a), i);
return b;
}

internal static unsafe long UnitSizeOne(Eigen.ckh* a) => 1;
}
