/*
 * Changes the line width of one stroked path, located by a source binding, and writes the result
 * to a new file only after proving that every page's vector analysis matches a prediction. Apply
 * checks the input against the binding and hashes each page's analysis with the target's width
 * replaced by the new one. The nested Rewriter then follows the binding's chain of form
 * invocations, cloning each form and its caller's resources, and wraps the painting operator in
 * width settings. The temporary output is reopened and reanalysed, and each page hash must equal
 * its prediction before the file is moved into place. Every failed check throws
 * PdfEditRejectedException through Reject, and any leftover temporary file is deleted.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using VelvaZa.DieCut.Pdf;
using VelvaZa.PdfCore.Editing;

namespace VelvaZa.PdfCore.Qpdf;

/// <summary>
/// Rewrites the stroke width of one painted path. It edits preserved content
/// streams through the qpdf C ABI.
/// </summary>
public static class QpdfStrokeWidthEditor
{
	/// <summary>
	/// Budget checked on the source before rewriting, and also the largest decoded content a cloned
	/// stream may carry.
	/// </summary>
	public const int MaximumRawStreamBytes = 32 * 1024 * 1024;

	/// <summary>
	/// Returns a receipt with the source and result hashes, the matched path index and the edited
	/// path's binding as read back from the output. Handles are released before rewriting and again
	/// before writing, and the input is re-verified last, so a change made during the run is
	/// refused before publication.
	/// </summary>
	public static PdfEditReceipt Apply(string inputPath, string outputPath, PdfStrokeWidthEdit edit,
		CancellationToken ct = default, IProgress<PdfAnalysisProgress>? progress = null)
	{
		// Must run on the caller's object first, because the copy below dereferences
		// Target.Invocations and would otherwise throw a null reference instead of a rejection.
		Validate(edit);
		// Own the mutable command graph before any long-running walk. Callers
		// may pass collection expressions; point-in-time locator verification
		// and the subsequent rewrite must always see the same immutable source.
		edit = edit with { Target = edit.Target with { Invocations = [.. edit.Target.Invocations] } };
		// Re-checks the snapshot, so the 32-invocation limit and the other preconditions hold for
		// the list that is actually walked.
		Validate(edit);
		string output = Path.GetFullPath(outputPath);
		if (File.Exists(output) || Directory.Exists(output))
			Reject("output-exists", "Output must be a new file; overwriting is not supported");
		string directory = Path.GetDirectoryName(output)!;
		if (!Directory.Exists(directory)) throw new DirectoryNotFoundException(directory);
		// The temporary file sits beside the output, so the final File.Move stays within one
		// directory.
		string temporary = Path.Combine(directory, ".velvaza-edit-" + Guid.NewGuid().ToString("N") + ".tmp");
		try
		{
			using var source = QpdfVectorDocument.Open(inputPath, ct, progress);
			// HashEquals ignores case, so upper- and lower-case hex digests match.
			if (!HashEquals(source.DocumentSha256, edit.Target.DocumentSha256))
				Reject("source-changed", "Document revision does not match the locator");
			if (edit.Target.PageIndex >= source.PageCount)
				Reject("target-missing", "Target page is outside the document");
			QpdfDoc document = source.NativeDocument;
			if (document.IsEncrypted)
				Reject("encrypted-input", "This edit does not yet support encrypted documents");
			if (document.Get(document.Root, "/AcroForm") != 0 || document.Get(document.Root, "/Perms") != 0)
				Reject("interactive-input", "This first edit does not support AcroForm/signature permissions");
			progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.ValidatingEdit,
				edit.Target.PageIndex, source.PageCount, 0, null, null, 0, 0, 0, null));
			// AnalyzePage disposes its lexical lease after each page, but the
			// open QpdfVectorDocument may still own walk handles. The rewriter
			// needs native object copy/write APIs, so hand ownership over before
			// allocating its independent container.
			document.CheckWriteStreamBudget(MaximumRawStreamBytes, ct);
			document.ReleaseObjectHandles();
			// First prove the complete source view. An ambiguous active tree is
			// refused before the native object graph is mutated.
			var before = new string[source.PageCount];
			// beforeComplete turns false if any page analysis is incomplete; the counters sum each
			// page's path count and issue count for the receipt.
			bool beforeComplete = true;
			int targetOriginal = -1;
			long sourceOperators = 0, sourceTokens = 0;
			for (int p = 0; p < source.PageCount; p++)
			{
				ct.ThrowIfCancellationRequested();
				progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.ValidatingEdit,
					p, source.PageCount, p, null, null, 0, 0, 0, null));
				// The hash is predicted with the new width on the target path, so an equal hash
				// from the output later shows that this width is the only represented change.
				var baseline = Baseline(source, p, edit, ct);
				before[p] = baseline.Hash;
				beforeComplete &= baseline.Complete;
				sourceOperators += baseline.Operators; sourceTokens += baseline.Tokens;
				if (p == edit.Target.PageIndex) targetOriginal = baseline.Index;
			}
			if (targetOriginal < 0) Reject("target-missing", "No unique painted path matches the complete source binding");
			progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.Applying,
				edit.Target.PageIndex, source.PageCount, 0, null, null, 0, 0, 0, null));

			// Mutates the native object graph in place; the source document is the one written
			// below.
			new Rewriter(document, edit, ct).Apply();
			document.ReleaseObjectHandles();
			progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.Writing,
				null, source.PageCount, 0, null, null, 0, 0, 0, 0));
			document.WritePreserving(temporary, progress: p => progress?.Report(new PdfAnalysisProgress(
				PdfAnalysisStage.Writing, null, source.PageCount, 0, null, null, 0, 0, 0, p)),
				ct: ct);
			// A write that produces warnings is refused, and the finally block then removes the
			// temporary file.
			if (document.TakeWarnings().Count != 0)
				Reject("write-warning", "qpdf reported warnings while writing; output was not published");

			progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.Verify,
				null, source.PageCount, 0, null, null, 0, 0, 0, null));
			SourceBinding? target = null;
			string resultHash;
			using (var result = QpdfVectorDocument.Open(temporary, ct))
			{
				resultHash = result.DocumentSha256;
				if (result.PageCount != before.Length) Reject("verification-failed", "Page count changed");
				for (int p = 0; p < before.Length; p++)
				{
					ct.ThrowIfCancellationRequested();
					progress?.Report(new PdfAnalysisProgress(PdfAnalysisStage.Verify,
						p, result.PageCount, p, null, null, 0, 0, 0, null));
					// Only the target page passes the original path index, so only that page can
					// yield a binding, and ??= keeps it.
					var (hash, changed) = OutputProof(result, p,
						p == edit.Target.PageIndex ? targetOriginal : -1, ct);
					if (hash != before[p])
						Reject("verification-failed",
							$"Vector postconditions differ on page {p + 1}; no output was published");
					target ??= changed;
				}
				if (!result.VerifySource(ct)) Reject("output-changed", "Temporary output changed during verification");
			}
			if (!source.VerifySource(ct, progress)) Reject("source-changed", "Input changed while the edit was running");
			ct.ThrowIfCancellationRequested();
			// After the move the temporary path no longer exists, so the delete in the finally
			// block is skipped.
			File.Move(temporary, output);
			return new PdfEditReceipt("set-stroke-width", "instance",
				source.DocumentSha256, resultHash, edit.Target.PageIndex, targetOriginal,
				edit.SpotName, edit.ExpectedWidth, edit.NewWidth, before.Length,
				sourceOperators, sourceTokens, true, beforeComplete, target,
				"All pages: represented vector geometry, paint, line state, clipping, alpha/overprint and diagnostics; encoded image/font streams retained in preserve mode (qpdf may normalise root metadata); text/image rendering, colour-function evaluation and universal PDF equivalence are not proved");
		}
		finally
		{
			if (File.Exists(temporary)) File.Delete(temporary);
		}
	}

	/// <summary>
	/// Rejects a null edit or target, negative indices, more than 32 invocations, blank hashes, a
	/// blank spot name or one over 1024 characters, non-finite or negative widths, a new width
	/// above 100000 and an unchanged width.
	/// </summary>
	public static void Validate(PdfStrokeWidthEdit edit)
	{
		var target = edit?.Target;
		if (target is null || target.PageIndex < 0 || target.ContentIndex < 0 || target.OperatorOffset < 0 ||
			target.Invocations is null || target.Invocations.Count > 32 ||
			string.IsNullOrWhiteSpace(target.DocumentSha256) || string.IsNullOrWhiteSpace(target.StreamSha256) ||
			string.IsNullOrWhiteSpace(edit.SpotName) || edit.SpotName.Length > 1024)
			Reject("invalid-command", "A complete source binding and exact native spot name are required");
		if (!double.IsFinite(edit.ExpectedWidth) || edit.ExpectedWidth < 0 ||
			!double.IsFinite(edit.NewWidth) || edit.NewWidth < 0 || edit.NewWidth > 100000)
			Reject("invalid-width", "Width operands must be finite and non-negative; new width must be <= 100000 user units");
		if (edit.ExpectedWidth == edit.NewWidth) Reject("no-change", "New width is already the expected width");
	}

	private static (string Hash, bool Complete, int Index, long Operators, long Tokens) Baseline(
		QpdfVectorDocument source,
		int page, PdfStrokeWidthEdit edit, CancellationToken ct)
	{
		var a = source.AnalyzePage(page, ct);
		CheckBackend(a);
		// Stays -1 on every page except the target page.
		int target = -1;
		if (page == edit.Target.PageIndex)
		{
			for (int i = 0; i < a.Paths.Count; i++)
				if (SameSource(a.Paths[i].Source, edit.Target))
				{
					// A second match is refused rather than picking one, since the rewrite
					// addresses a single operator offset.
					if (target >= 0) Reject("ambiguous-target", "Source binding matched multiple painting operations");
					target = i;
				}
			if (target < 0) Reject("target-missing", "Source binding no longer resolves to a painted path");
			var path = a.Paths[target];
			// Spot names compare ordinally and case-sensitively; the width test is exact double
			// equality, so an expected 0.5 passes only against a stored 0.5.
			if (!path.Stroke || path.StrokePaint?.IsKnown != true || !path.StrokePaint.SpotNames.Contains(edit.SpotName, StringComparer.Ordinal))
				Reject("spot-mismatch", "Target must be a stroked path using the specified native spot name");
			if (path.StrokeStyle.Width != edit.ExpectedWidth)
				Reject("width-mismatch", "Target width does not match the command precondition");
		}
		// On other pages the index -1 leaves the analysis unchanged, so their predicted hash is
		// simply their current hash.
		return (VectorProof.Compute(a, target, edit.NewWidth), a.IsComplete, target, a.Paths.Count, a.Issues.Count);
	}

	private static (string Hash, SourceBinding? Changed) OutputProof(QpdfVectorDocument result, int page,
		int targetIndex, CancellationToken ct)
	{
		var after = result.AnalyzePage(page, ct);
		CheckBackend(after);
		// The hash is computed without substitution; the edited path is looked up at its original
		// index, and an index beyond the output's paths yields null.
		return (VectorProof.Compute(after, -1, 0), targetIndex >= 0 && targetIndex < after.Paths.Count ? after.Paths[targetIndex].Source : null);
	}

	private static void CheckBackend(VectorAnalysis analysis)
	{
		// Any read or warning issue from the native backend makes the whole edit fail, before or
		// after writing.
		if (analysis.Issues.Any(i => i.Code is "backend-read" or "backend-warning"))
			Reject("backend-incomplete", "Repaired or unreadable PDFs are outside this edit's supported scope");
	}

	/// <summary>
	/// Every field, including the full invocation chain, must match; the two hashes compare
	/// case-insensitively.
	/// </summary>
	internal static bool SameSource(SourceBinding a, SourceBinding b) =>
		a.PageIndex == b.PageIndex && a.Stream == b.Stream && a.OperatorOffset == b.OperatorOffset &&
		a.ContentIndex == b.ContentIndex && HashEquals(a.DocumentSha256, b.DocumentSha256) &&
		HashEquals(a.StreamSha256, b.StreamSha256) && a.Invocations.SequenceEqual(b.Invocations);

	private static bool HashEquals(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

	[System.Diagnostics.CodeAnalysis.DoesNotReturn]
	private static void Reject(string code, string message) => throw new PdfEditRejectedException(code, message);

	/// <summary>
	/// Native stream handle, object id when the stream is indirect (null when direct) and its
	/// decoded bytes.
	/// </summary>
	private sealed record Part(uint Stream, PdfObjectId? Id, byte[] Bytes);
	/// <summary>
	/// Content parts plus the resources dictionary handle that their names resolve against.
	/// </summary>
	private sealed record Container(Part[] Parts, uint Resources);
	/// <summary>
	/// Replacement bytes keyed by part index, plus a new resources handle when the caller's
	/// dictionary was copied.
	/// </summary>
	private sealed record Changes(Dictionary<int, byte[]> Parts, uint? Resources);

	/// <summary>
	/// Walks from the page contents through each recorded Do invocation one depth at a time and
	/// applies the changes on the way back out. The innermost level edits the painting operator;
	/// each outer level points its Do at a cloned form.
	/// </summary>
	private sealed class Rewriter(QpdfDoc document, PdfStrokeWidthEdit edit, CancellationToken ct)
	{
		private const int MaximumDecodedContainerBytes = 64 * 1024 * 1024;

		/// <summary>
		/// Running total across every Read in this rewrite. Each part counts its length plus one
		/// for the newline that FindOperator inserts between parts.
		/// </summary>
		private long _decoded;

		private Part Read(uint stream)
		{
			ct.ThrowIfCancellationRequested();
			if (!document.IsStream(stream)) Reject("source-mismatch", "Expected a content stream");
			var data = document.StreamData(stream, requireDecoded: true, maxBytes: MaximumDecodedContainerBytes);
			_decoded += data.Length + 1;
			if (_decoded > MaximumDecodedContainerBytes) Reject("byte-limit", "Edit container byte budget exceeded");
			PdfObjectId? id = null;
			if (document.IsIndirect(stream))
			{
				var (number, generation) = document.ObjGen(stream);
				id = new PdfObjectId(number, generation);
			}
			return new Part(stream, id, data);
		}

		public void Apply()
		{
			uint page = document.Page(edit.Target.PageIndex);
			uint oldContents = document.Get(page, "/Contents");
			// A single stream is treated as a one-part array and is written back as a single
			// reference.
			uint[] originalParts = document.IsArray(oldContents) ? document.Items(oldContents).ToArray() : [oldContents];
			// Resources come from Inherited, so a page that inherits them still gets its own copy
			// when a Do is renamed.
			var tree = new Container(originalParts.Select(Read).ToArray(), document.Inherited(page, "/Resources"));
			var changes = Rewrite(tree, 0);
			// Unchanged parts keep their original handles; only changed offsets get clones, so
			// streams shared with other pages are left alone.
			var outcomes = originalParts.ToArray();
			foreach (var (offset, data) in changes.Parts)
				outcomes[offset] = Clone(tree.Parts[offset].Stream, data);
			document.Set(page, "/Contents", document.IsArray(oldContents)
				? document.NewArray(outcomes) : outcomes[0]);
			if (changes.Resources is { } res) document.Set(page, "/Resources", res);
		}

		private Changes Rewrite(Container container, int depth)
		{
			ct.ThrowIfCancellationRequested();
			// Depth equal to the invocation count means the current container holds the target
			// operator.
			if (depth == edit.Target.Invocations.Count)
			{
				var target = edit.Target;
				if (target.ContentIndex >= container.Parts.Length)
					Reject("source-mismatch", "Content index changed");
				var part = container.Parts[target.ContentIndex];
				// Checking the identity plus the decoded SHA-256 of the whole part confirms that
				// the stored offset still points into the same bytes.
				if (part.Id != target.Stream || !HashEquals(Convert.ToHexString(SHA256.HashData(part.Bytes)), target.StreamSha256))
					Reject("source-mismatch", "Target stream identity or decoded SHA changed");
				var token = FindOperator(container, target.ContentIndex, target.OperatorOffset, ct).Operator;
				if (token.Text is not ("S" or "s" or "B" or "B*" or "b" or "b*"))
					Reject("unsupported-paint", "Expected a stroke painting operator");
				// Example: NewWidth 2, ExpectedWidth 0.5 and operator S become "2 w S 0.5 w". The
				// width is set only for this path, and the expected width, which the precondition
				// requires to be current, is restored for later operators.
				var replacement = Encoding.ASCII.GetBytes(
					$"{Number(edit.NewWidth)} w {token.Text} {Number(edit.ExpectedWidth)} w");
				return new Changes(new Dictionary<int, byte[]>
				{
					[target.ContentIndex] = Replace(part.Bytes,
						target.OperatorOffset, token.Text.Length, replacement)
				}, null);
			}

			var invocation = edit.Target.Invocations[depth];
			// Offsets in each invocation are relative to the caller part, so that part's index and
			// identity must still match.
			if (invocation.CallerContentIndex < 0 || invocation.CallerContentIndex >= container.Parts.Length ||
				container.Parts[invocation.CallerContentIndex].Id != invocation.CallerStream)
				Reject("source-mismatch", "Caller stream identity changed");
			var found = FindOperator(container, invocation.CallerContentIndex, invocation.DoOffset, ct);
			var operand = found.Operand.RawText;
			// The Do must have a name operand whose decoded form equals the recorded resource
			// name, so escaped and plain spellings of a name compare equal.
			if (found.Operator.Text != "Do" || operand is null || !operand.StartsWith('/') ||
				ContentLexer.DecodeName(operand) != invocation.ResourceName)
				Reject("source-mismatch", "The selected Do invocation no longer matches");
			uint xobjects = document.Get(container.Resources, "/XObject");
			uint formStream = document.Get(xobjects, "/" + invocation.ResourceName);
			var form = Read(formStream);
			if (form.Id != invocation.Form || document.Name(document.Get(document.StreamDict(formStream), "/Subtype")) != "/Form")
				Reject("source-mismatch", "Invoked Form definition changed");
			uint formResources = document.Get(document.StreamDict(formStream), "/Resources");
			// A form without its own /Resources resolves names against the caller's resources, so
			// those are passed down.
			var nested = Rewrite(new Container([form], formResources != 0 ? formResources : container.Resources), depth + 1);
			var content = nested.Parts.TryGetValue(0, out var changed) ? changed : form.Bytes;
			// nested.Resources is null unless a deeper level copied resources; in that case the
			// form's original /Resources entry arrives through the key copy in Clone.
			uint clonedForm = Clone(formStream, content, nested.Resources);
			// Shallow copies leave the original resources and XObject dictionaries untouched for
			// anything else that shares them. When none exist, empty dictionaries are created.
			uint newResources = container.Resources != 0 ? document.ShallowCopyDict(container.Resources) : document.NewDict();
			uint newXObjects = xobjects != 0 ? document.ShallowCopyDict(xobjects) : document.NewDict();
			int suffix = 0;
			string nameWithoutSlash;
			// Picks the first unused key, such as VelvaZaEdit0 and then VelvaZaEdit1. The original
			// entry still points at the unedited form, so other invocations of that form do not
			// change.
			do nameWithoutSlash = "VelvaZaEdit" + suffix++.ToString(CultureInfo.InvariantCulture);
			while (document.HasKey(newXObjects, "/" + nameWithoutSlash));
			document.Set(newXObjects, "/" + nameWithoutSlash, clonedForm);
			document.Set(newResources, "/XObject", newXObjects);
			// Only this Do's operand is renamed, for example from /Fm1 to /VelvaZaEdit0.
			// FindOperator has already checked that the operand lies within one part.
			var callerBytes = Replace(container.Parts[found.PartIndex].Bytes,
				found.LocalOffset, operand.Length, Encoding.ASCII.GetBytes("/" + nameWithoutSlash));
			return new Changes(new Dictionary<int, byte[]> { [found.PartIndex] = callerBytes }, newResources);
		}

		private uint Clone(uint original, byte[] data, uint? resources = null)
		{
			if (data.Length > MaximumRawStreamBytes)
				Reject("native-stream-budget", "Cloned content exceeds the 32 MiB native write-stream budget");
			uint oldDict = document.StreamDict(original);
			if (document.Get(oldDict, "/F") != 0) Reject("external-stream", "External content streams are outside this edit scope");
			uint clone = document.NewStream(data);
			// Every other key is copied; a lookup that returns handle 0 is stored as an explicit
			// null, so the key is still present.
			uint dict = document.StreamDict(clone);
			// Data comes from StreamData with requireDecoded: true and is stored unfiltered, so the old
			// length and filter keys must not be copied.
			foreach (var key in document.Keys(oldDict))
				if (key is not ("/Length" or "/Filter" or "/DecodeParms"))
					document.Set(dict, key, document.Get(oldDict, key) is var value && value != 0 ? value : document.NewNull());
			// An explicit resources handle overrides any /Resources copied from the old
			// dictionary.
			if (resources is { } r) document.Set(dict, "/Resources", r);
			return clone;
		}

		/// <summary>
		/// Joins the parts with '\n', since an operator's operands may sit in an earlier part.
		/// Example: parts of 10 and 20 bytes give starts 0 and 11 and a total of 32, so part 1 at
		/// offset 5 is absolute offset 16.
		/// </summary>
		private static (ContentToken Operator, ContentToken Operand, int PartIndex, int LocalOffset) FindOperator(
			Container container, int partIndex, int localOffset, CancellationToken ct)
		{
			var starts = new int[container.Parts.Length];
			int total = 0;
			for (int i = 0; i < starts.Length; i++) { starts[i] = total; checked { total += container.Parts[i].Bytes.Length + 1; } }
			byte[] all;
			// A single part is lexed in place without the trailing newline; its offsets are
			// unchanged because its start is 0.
			if (container.Parts.Length == 1) all = container.Parts[0].Bytes;
			else
			{
				all = new byte[total];
				for (int i = 0; i < starts.Length; i++)
				{
					container.Parts[i].Bytes.CopyTo(all, starts[i]);
					all[starts[i] + container.Parts[i].Bytes.Length] = (byte)'\n';
				}
			}
			int target = checked(starts[partIndex] + localOffset);
			int part = 0;
			ContentToken operand = default; int operands = 0;
			foreach (var token in ContentLexer.Tokens(all))
			{
				ct.ThrowIfCancellationRequested();
				// A token past the target means the offset fell inside a token or operand, so the
				// search fails.
				if (token.Offset > target) break;
				if (token.Operand) { operand = token; operands++; continue; }
				if (token.Offset == target)
				{
					if (token.Text == "Do" ? operands != 1 : operands != 0)
						Reject("source-mismatch", "Painting/invocation operand boundary is invalid");
					while (part + 1 < starts.Length && starts[part + 1] <= operand.Offset) part++;
					int localStart = operand.Offset - starts[part];
					if (token.Text == "Do" && (localStart < 0 || localStart + operand.Text.Length > container.Parts[part].Bytes.Length))
						Reject("unsupported-boundary", "Do operand spans a stream boundary");
					return (token, operand, part, localStart);
				}
				operands = 0;
			}
			Reject("source-mismatch", "Locator is not at a complete operator boundary");
			return default;
		}

		private static byte[] Replace(byte[] source, int offset, int count, byte[] data)
		{
			// Example: a 10-byte source with offset 3, count 1 and 4 bytes of data gives a 13-byte
			// output.
			if (offset < 0 || offset > source.Length - count)
				Reject("source-mismatch", "Replacement range is outside the stream");
			byte[] output = new byte[checked(source.Length - count + data.Length)];
			source.AsSpan(0, offset).CopyTo(output);
			data.CopyTo(output, offset);
			source.AsSpan(offset + count).CopyTo(output.AsSpan(offset + data.Length));
			return output;
		}

		/// <summary>
		/// Expands exponent notation, since PDF numbers have no exponent form. Example: "1E-05" has
		/// mantissa "1", so exponent = 1 + (-5) = -4, which gives "0." + "0000" + "1" = "0.00001".
		/// Likewise "1.5E+20" gives exponent 21 and digits "15" followed by 19 zeros.
		/// </summary>
		private static string Number(double value)
		{
			string text = value.ToString("R", CultureInfo.InvariantCulture);
			int e = text.IndexOf('E');
			if (e < 0) return text;
			string mantissa = text[..e];
			bool negative = mantissa.StartsWith('-');
			if (negative) mantissa = mantissa[1..];
			int dot = mantissa.IndexOf('.');
			int exponent = (dot < 0 ? mantissa.Length : dot) + int.Parse(text[(e + 1)..], CultureInfo.InvariantCulture);
			string digits = mantissa.Replace(".", "");
			string plain = exponent <= 0 ? "0." + new string('0', -exponent) + digits
				: exponent >= digits.Length ? digits + new string('0', exponent - digits.Length)
				: digits.Insert(exponent, ".");
			return negative ? "-" + plain : plain;
		}
	}
}
