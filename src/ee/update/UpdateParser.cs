/*
 * Parses XQuery Update expressions into Saxon expression trees. Each static method reads tokens
 * through the XPathParser's tokenizer and returns the built expression wrapped by makeTracer at
 * the offset where the expression began. parseTransformExpression collects one CopyClause per
 * bound variable through parseCopyClause, then parses two single expressions and builds a
 * CopyModifyExpression, which it nests inside the clauses' LetExpressions with the first clause
 * outermost. Each clause's variable is declared as a range variable while parsing and is
 * undeclared only after the whole expression is built. Construction mode, namespace flags and
 * revalidation mode come from the QueryModule static context.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.update;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Debug = System.Diagnostics.Debug;
using StringBuilder = System.Text.StringBuilder;
using ArrayList = java.util.ArrayList;
namespace com.weldelia.ee.update
{
	
    public class UpdateParser : java.lang.Object
	{
		
        [LineNumberTable(new byte[]{ 159, 183, 103, 103, 135, 109, 233, 70, 103, 104, 103, 102, 104, 145, 104, 104, 103, 102, 104, 146, 114, 109, 100, 114, 111, 111, 105, 105, 106, 105, 228, 58, 232, 72, 206, 143, 6, 232, 69, 105 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseTransformExpression(XPathParser p){
			Tokenizer t = p.getTokenizer();
			// Offset of the expression's first token, reused later for the let chain's location
			// and the outer tracer.
			int startToken = t.currentTokenStartOffset;
			ArrayList list = new ArrayList(4);
			// Each pass handles one run of comma-separated clauses. parseCopyClause returns on the
			// token after its last bound expression, so the loop repeats only if token 219 follows
			// again.
			while (t.currentToken == 219)
			{
				parseCopyClause(p, list);
			}
			
			// Captured before expect, so the tracer for the target expression points at the token
			// checked by expect and not at the target itself.
			int modifyToken = t.currentTokenStartOffset;
			p.expect(68);
			t.setState(0);
			p.nextToken();
			Expression target = p.parseExprSingle();
			target = p.makeTracer(modifyToken, target, 2027, null);
			
			int returnToken = t.currentTokenStartOffset;
			p.expect(25);
			t.setState(0);
			p.nextToken();
			
			Expression returnExpr = p.parseExprSingle();
			returnExpr = p.makeTracer(returnToken, returnExpr, 2014, null);
			
			// Set on the module by XQueryParserExtensionEE.parseRevalidationDeclaration when the
			// query declares a revalidation mode.
			int revalidationMode = ((QueryModule) p.getStaticContext()).getRevalidationMode();
			CopyModifyExpression copyModify = new CopyModifyExpression(target, returnExpr, revalidationMode);
			Expression action = copyModify;
			
			// Sized to the clause count because the loop below adds exactly one variable reference
			// per clause.
			ArrayList bindings = new ArrayList(list.size());
			// Walks clauses last to first so the first clause ends up outermost. With clauses $a
			// then $b, pass one gives let $b return copyModify, pass two wraps that as let $a
			// return (let $b ...), and bindings holds references in the order $b, $a.
			for (int i = list.size() - 1; i >= 0; i--){
				UpdateParser.CopyClause clause = (UpdateParser.CopyClause) list.get(i);
				LetExpression let = clause.binding;
				LocalVariableReference var = new LocalVariableReference(let);
				bindings.add(var);
				let.setAction(action);
				action = let;
			}
			
			// Each reference is made from its LetExpression, so the block can only be built after
			// every clause has been visited.
			copyModify.setCopyBindings(Block.makeBlock(bindings));
			// Undeclares one range variable per clause, matching the single declareRangeVariable
			// call each clause made in parseCopyClause. After this, the copied variables are no
			// longer in scope.
			for (int i = list.size() - 1; i >= 0; i--){
				p.undeclareRangeVariable();
			}
			
			// The location goes on the outermost expression, which is the first let when any
			// clause exists.
			p.setLocation(action, startToken);
			return p.makeTracer(startToken, action, 2027, null);
		}

        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        [LineNumberTable(new byte[]{ 159, 169, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UpdateParser() {}

        [LineNumberTable(new byte[]{ 112, 103, 103, 102, 135, 103, 99, 101, 102, 103, 106, 133, 141, 111, 133, 139, 102, 104, 109, 105, 105, 105, 114 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseInsertExpression(XPathParser p)
		{
			Tokenizer t = p.getTokenizer();
			int startToken = t.currentTokenStartOffset;
			p.nextToken();
			Expression sourceExpr = p.parseExprSingle();
			
			// position starts as the token after the source expression. token keeps the code that
			// is finally passed to InsertExpression.
			int position = t.currentToken;
			int token = position;
			// Token 71 needs a second token to complete the position, so that next token is stored
			// instead. For example, 71 followed by 116 stores 116. Otherwise the current token
			// must itself be 118, 119 or 120.
			if (position == 71){
				p.nextToken();
				position = t.currentToken;
				if (position != 116 && position != 117)
				{
					p.grumble("Expected 'as first into' or 'as last into'");
				}
				else
				{
					token = position;
				}
			}
			else{
				if (position != 118 && position != 119 && position != 120)
				{
					p.grumble("insert position must be one of: before | after | as first into | as last into | into");
				}
				else
				{
					token = position;
				}
			}
			// Skips the position token in either branch before the target is parsed.
			p.nextToken();
			Expression target = p.parseExprSingle();
			// Construction mode and namespace settings are read from the module at parse time and
			// fixed into the InsertExpression.
			QueryModule env = (QueryModule) p.getStaticContext();
			int constructionMode = env.getConstructionMode();
			bool inheritNamespacesFromDestination = env.isInheritNamespaces();
			bool preserveTypeOfSource = env.isPreserveNamespaces();
			InsertExpression instruction = new InsertExpression(sourceExpr, target, token, constructionMode, inheritNamespacesFromDestination, preserveTypeOfSource);
			return p.makeTracer(startToken, instruction, 2028, null);
		}

        [LineNumberTable(new byte[]{ 160, 88, 108, 102, 103, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseDeleteExpression(XPathParser p)
		{
			// Taken before nextToken, so the tracer points at the expression's first token.
			int startToken = p.getTokenizer().currentTokenStartOffset;
			p.nextToken();
			Expression target = p.parseExprSingle();
			DeleteExpression instruction = new DeleteExpression(target);
			return p.makeTracer(startToken, instruction, 2030, null);
		}

        [LineNumberTable(new byte[]{ 160, 105, 108, 102, 103, 104, 102, 103, 125 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseReplaceNodeExpression(XPathParser p)
		{
			int startToken = p.getTokenizer().currentTokenStartOffset;
			p.nextToken();
			Expression target = p.parseExprSingle();
			
			// Both replace forms expect the same token code, 121, between the target and the
			// source.
			p.expect(121);
			p.nextToken();
			Expression source = p.parseExprSingle();
			ReplaceNodeExpression.__clinit();
			ReplaceNodeExpression instruction = new ReplaceNodeExpression(target, source, ((QueryModule) p.getStaticContext()).getConstructionMode());
			return p.makeTracer(startToken, instruction, 2029, null);
		}

        [LineNumberTable(new byte[]{ 160, 125, 108, 134, 103, 104, 102, 103, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseReplaceValueExpression(XPathParser p)
		{
			int startToken = p.getTokenizer().currentTokenStartOffset;
			p.nextToken();
			Expression target = p.parseExprSingle();
			
			p.expect(121);
			p.nextToken();
			Expression sourceExpr = p.parseExprSingle();
			ReplaceValueExpression instruction = new ReplaceValueExpression(target, sourceExpr);
			return p.makeTracer(startToken, instruction, 2029, null);
		}

        [LineNumberTable(new byte[]{ 160, 146, 108, 103, 102, 103, 104, 102, 103, 122 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Expression parseRenameExpression(XPathParser p)
		{
			int startToken = p.getTokenizer().currentTokenStartOffset;
			// Fetched before parsing. Its namespace resolver and default element namespace are
			// handed to RenameExpression together with the two parsed operands.
			StaticContext env = p.getStaticContext();
			p.nextToken();
			Expression target = p.parseExprSingle();
			
			p.expect(Token.AS);
			p.nextToken();
			Expression newNameExpr = p.parseExprSingle();
			RenameExpression.__clinit();
			RenameExpression instruction = new RenameExpression(target, newNameExpr, env.getNamespaceResolver(), env.getDefaultElementNamespace());
			return p.makeTracer(startToken, instruction, 2031, null);
		}

        /// <summary>
        /// Parses one or more comma-separated clauses, appends one CopyClause per variable to list,
        /// and declares each variable as a range variable that the caller must undeclare. The
        /// method returns with the tokenizer on the first token after the last bound expression.
        /// </summary>
        [Signature("(Lnet/sf/saxon/expr/parser/XPathParser;Ljava/util/List<Lcom/weldelia/ee/update/UpdateParser$CopyClause;>;)V")]
        [LineNumberTable(new byte[]{ 54, 98, 135, 103, 99, 140, 104, 102, 99, 132, 140, 104, 102, 107, 135, 103, 110, 108, 105, 104, 134, 104, 102, 104, 111, 108, 117, 112, 114, 110, 104, 105, 104, 108 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void parseCopyClause(XPathParser p, java.util.List list)
		{
			Tokenizer t = p.getTokenizer();
			// Separates the first clause, whose offset is taken before advancing, from later
			// clauses, whose offset is taken after the comma is skipped.
			bool first = true;
			do 
			{
				UpdateParser.CopyClause clause = new UpdateParser.CopyClause(null);
				if (first){
					clause.offset = t.currentTokenStartOffset;
				}
				list.add(clause);
				p.nextToken();
				if (first){
					first = false;
				}
				else{
					clause.offset = t.currentTokenStartOffset;
				}
				p.expect(Token.DOLLAR);
				p.nextToken();
				p.expect(Token.NAME);
				String name = t.currentTokenValue;
				LetExpression let = new LetExpression();
				StructuredQName var = p.makeStructuredQName(name, "");
				// Declared as exactly one node, which matches the checks wrapped around the select
				// expression below.
				let.setRequiredType(SequenceType.SINGLE_NODE);
				let.setVariableQName(var);
				clause.binding = let;
				p.nextToken();
				p.expect(58);
				p.nextToken();
				Expression select = p.parseExprSingle();
				// One role diagnostic serves both checks, so a non-node item and a wrong item
				// count report the same error code.
				RoleDiagnostic role = new RoleDiagnostic(10, "copyModify", 0);
				role.setErrorCode("XUTY0013");
				ItemChecker.__clinit();
				ItemChecker check = new ItemChecker(select, AnyNodeTest.getInstance(), role);
				// The item check runs inside the cardinality check, so the value must be a node
				// and exactly one item. For example, an empty sequence or two nodes both fail.
				select = CardinalityChecker.makeCardinalityChecker(check, StaticProperty.EXACTLY_ONE, role);
				QueryModule env0 = (QueryModule) p.getStaticContext();
				bool preserveNamespaces = env0.isPreserveNamespaces();
				// Binds a copy of the selected node, made with STRIP validation and marked by
				// setCopyForUpdate, rather than the node itself.
				CopyOf copy = new CopyOf(select, preserveNamespaces, net.sf.saxon.@lib.Validation.STRIP, null, true);
				copy.setCopyForUpdate(true);
				let.setSequence(copy);
				// Declared before the next clause is parsed, so later clauses and the two
				// expressions after the clauses can refer to it.
				p.declareRangeVariable(let);
			}
			while (t.currentToken == Token.COMMA);
		}
		
		/// <summary>
		/// Holds one parsed clause: its LetExpression, whose action parseTransformExpression fills
		/// in later, and the source offset of the clause.
		/// </summary>
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class CopyClause : java.lang.Object
		{
			[Modifiers(Modifiers.Synthetic)]
			[LineNumberTable(145)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal CopyClause(UpdateParser.CopyClauseAccess x) : this()
			{
			}
			
			public LetExpression binding;
			
			public int offset;
			
			[LineNumberTable(145)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private CopyClause()
			{
			}
		}

		[SpecialName]
		[InnerClass(null, Modifiers.Synthetic | Modifiers.Static)]
		[EnclosingMethod(null, null, null)]
		[Modifiers(Modifiers.Synthetic | Modifiers.Super)]
		internal class CopyClauseAccess : java.lang.Object
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal CopyClauseAccess()
			{
			}
		}
	}
}
