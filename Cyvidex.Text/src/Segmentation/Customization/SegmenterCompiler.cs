/*
 * Generates, through System.Reflection.Emit, the IL bodies of a runtime subclass of Segmenter
 * whose constructor and method builders are held by a SegmenterBuilder, shaping each body from a
 * SegmenterLogic. Compile drives the pass: two constructors, the initial-index getter, an optional
 * IsVoid helper, MoveNext and an empty Dispose. The emitted MoveNext walks raw char pointers over
 * the text in two-byte steps and leaves each segment's bounds in the fields ss and se, with the
 * resume point in ip. The Extension Testing helpers emit fragments only into IsVoid, where
 * argument 1 is the char pointer p and the fields s and e bound the text.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Cyvidex.Text.Segmentation.Customization
{
    /// <summary>
    /// Provides basic functionality to compile an implementation of the <see cref="Segmenter"/> class at runtime.
    /// This property requires an empty, non-abstract <see cref="Segmenter"/> for the required types and methods to overriden.
    /// </summary>
    public class SegmenterCompiler
    {
        #region Basic, Low-Level

        // The builder that should be used (although not required)
        private SegmenterBuilder builder;

        /// <summary>
        /// Creates a new instance from the specified builder
        /// </summary>
        /// <param name="builder"></param>
        public SegmenterCompiler(SegmenterBuilder builder)
        {
            // Every Emit method takes its target constructor or method builder from this object,
            // and EmitIsVoid also writes IsVoidMethod back into it.
            this.builder = builder;
        }

        /// <summary>
        /// Compiles low-level functionality for a Segmenter with the given logic
        /// </summary>
        /// <param name="logic"></param>
        public void Compile(SegmenterLogic logic)
        {
            // Constructors
            EmitEmptyConstructor(logic);
            EmitFullConstructor(logic);

            // Index design
            EmitInitialIndexGetMethod(logic);

            // Move Next
            if (logic.IsVoidIsNeeded)
            {
                // IsVoid is emitted before MoveNext because EmitIsVoid is what sets
                // builder.IsVoidMethod, and the MoveNext body emits a call to that method;
                // swapping the order would leave it unset when that call is emitted.
                EmitIsVoid(logic);
            }

            EmitMoveNextMethod(logic);
            EmitDipsose();
        }

        /// <summary>
        /// Compiles a <see cref="SegmenterConstructors.Empty"/> constructor for the given logic
        /// </summary>
        /// <param name="logic"></param>
        public void EmitEmptyConstructor(SegmenterLogic logic)
        {
            // The emitted body forwards to the base Empty constructor with this and a direction
            // code, 1 for LeftToRight and 2 for RightToLeft.
            ILGenerator g = builder.EmptyConstructor.GetILGenerator();

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldc_I4_1);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldc_I4_2);
                    break;
            }

            g.Emit(OpCodes.Call, SegmenterConstructors.Empty);
            g.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Compiles a <see cref="SegmenterConstructors.Full"/> constructor for the given logic
        /// </summary>
        /// <param name="logic"></param>
        public void EmitFullConstructor(SegmenterLogic logic)
        {
            // Same shape as the empty constructor, but the three incoming arguments are forwarded,
            // in order, after the direction code to the base Full constructor.
            ILGenerator g = builder.FullConstructor.GetILGenerator();

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldc_I4_1);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldc_I4_2);
                    break;
            }

            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldarg_2);
            g.Emit(OpCodes.Ldarg_3);

            g.Emit(OpCodes.Call, SegmenterConstructors.Full);
            g.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Compiles a <see cref="Segmenter.get_InitialInex"/> method for the given logic
        /// </summary>
        /// <param name="logic"></param>
        public void EmitInitialIndexGetMethod(SegmenterLogic logic)
        {
            // LeftToRight returns the constant 0 and RightToLeft returns the inherited length
            // field; any other direction throws while compiling, not when the segmenter runs.
            ILGenerator g = builder.InitialIndexGetMethod.GetILGenerator();

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldc_I4_0);
                    g.Emit(OpCodes.Ret);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldarg_0);
                    g.Emit(OpCodes.Ldfld, SegmenterFields.length);
                    g.Emit(OpCodes.Ret);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Compiles a <see cref="Segmenter.MoveNext"/> method for the given logic
        /// </summary>
        /// <param name="logic"></param>
        public void EmitMoveNextMethod(SegmenterLogic logic)
        {
            // Directions outside the range LeftToRight to RightToLeft throw before any IL is
            // written, so the switches below never meet an unknown value.
            if (logic.FlowDirection < FlowDirection.LeftToRight || logic.FlowDirection > FlowDirection.RightToLeft)
            {
                throw new NotImplementedException();
            }

            // The emitted method keeps the current segment as the half-open byte range [ss, se)
            // and ip as the point the next call resumes from. LeftToRight grows the range by
            // moving se toward e and tests *se, while RightToLeft moves ss toward s and tests *(ss
            // - 2), the char just left of the range. Example left to right on "ab c" with s = P
            // and e = P + 8: the first call extends se to P + 4, meets the space, sets ip = P + 6
            // and returns true for [P, P + 4).
            ILGenerator g = builder.MoveNextMethod.GetILGenerator();

            // continuation0 starts a fresh range at ip, continuation1 takes one more char into the
            // range, update tests the text bound, loopBegin tests one char, and fail returns true
            // for a finished segment.
            Label continuation0 = g.DefineLabel();
            Label continuation1 = g.DefineLabel();
            Label fail = g.DefineLabel();
            Label update = g.DefineLabel();
            Label loopBegin = g.DefineLabel();

            // if (ip == e)
            g.Emit(OpCodes.Ldarg_0);
            // Once ip sits on the end bound for the direction (e, or s right to left), no segment
            // remains and the call returns false; this is the third call in the "ab c" example.
            g.Emit(OpCodes.Ldfld, SegmenterFields.ip);
            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.e);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.s);
                    break;
            }

            g.Emit(OpCodes.Bne_Un_S, continuation0);

            // return false
            g.Emit(OpCodes.Ldc_I4_0);
            g.Emit(OpCodes.Ret);

            // else

            g.MarkLabel(continuation0);

            // ss = ip
            g.Emit(OpCodes.Ldarg_0);
            // Both ends start at ip, giving an empty range; the jump to update checks the bound
            // before any char is read, so after a restart where ip landed on the bound no char
            // past it is dereferenced.
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldfld, SegmenterFields.ip);
            g.Emit(OpCodes.Stfld, SegmenterFields.ss);

            // se = ip
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldfld, SegmenterFields.ip);
            g.Emit(OpCodes.Stfld, SegmenterFields.se);

            //__Loop [x]
            g.Emit(OpCodes.Br_S, update);

            g.MarkLabel(loopBegin);

            //if (IsVoid(*se))
            if (logic.IsVoidIsNeeded)
            {
                // IsVoid is an instance method, so this is pushed before the char pointer; a true
                // result means the char ends the segment.
                g.Emit(OpCodes.Ldarg_0);

                g.Emit(OpCodes.Ldarg_0);

                switch (logic.FlowDirection)
                {
                    case FlowDirection.LeftToRight:
                        g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                        break;
                    case FlowDirection.RightToLeft:
                        g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                        // Right to left the examined char is the one just before ss, because ss is
                        // the inclusive left end of the range.
                        g.Emit(OpCodes.Ldc_I4_2);
                        g.Emit(OpCodes.Conv_I);
                        g.Emit(OpCodes.Sub);
                        break;
                }

                g.Emit(OpCodes.Call, builder.IsVoidMethod);
                // A false IsVoid result means the char belongs to the segment, so control goes to
                // continuation1 to take it in.
                g.Emit(OpCodes.Brfalse_S, continuation1);
            }
            else
            {
                g.Emit(OpCodes.Ldarg_0);

                switch (logic.FlowDirection)
                {
                    case FlowDirection.LeftToRight:
                        g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                        break;
                    case FlowDirection.RightToLeft:
                        g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                        g.Emit(OpCodes.Ldc_I4_2);
                        g.Emit(OpCodes.Conv_I);
                        g.Emit(OpCodes.Sub);
                        break;
                }

                // Without IsVoid the base check is called directly with the opposite sense: true
                // means the char belongs to the segment.
                logic.CharacterCheck.BaseMethod.EmitCall(g);

                g.Emit(OpCodes.Brtrue_S, continuation1);
            }

            // Update [x]
            g.Emit(OpCodes.Ldarg_0);

            // se++
            g.Emit(OpCodes.Ldarg_0);

            // On a separating char, ip is set one char past it (se + 2, or ss - 2 right to left)
            // so the next call starts after the separator; in the example the space at P + 4 gives
            // ip = P + 6.
            switch(logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);

            switch(logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Add);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Sub);
                    break;
            }

            g.Emit(OpCodes.Stfld, SegmenterFields.ip);

            // An empty range here means the separator came first; jumping to continuation0 starts
            // a fresh range at the new ip instead of returning an empty segment, so runs of
            // separators are skipped within one call.
            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldarg_0);

            switch(logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
            }

            //if (ss == se) restart from ip
            g.Emit(OpCodes.Beq_S, continuation0);

            // IF [x]

            // if (ip == e)
            g.Emit(OpCodes.Ldarg_0);
            // A non-empty range that stops before the bound returns true through fail.
            g.Emit(OpCodes.Ldfld, SegmenterFields.ip);
            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.e);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.s);
                    break;
            }
            g.Emit(OpCodes.Bne_Un_S, fail);
            // ss < se  == se > ss
            g.Emit(OpCodes.Ldarg_0);

            // When the separator was the text's last char, ip equals the bound and the result is
            // se > ss (ss < se right to left), compared as unsigned pointers; the range is
            // non-empty on this path, so the comparison yields true.
            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    g.Emit(OpCodes.Cgt_Un);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    g.Emit(OpCodes.Clt_Un);
                    break;
            }
            g.Emit(OpCodes.Ret);

            // else

            g.MarkLabel(fail);

            // return  true

            g.Emit(OpCodes.Ldc_I4_1);
            g.Emit(OpCodes.Ret);

            // Else

            g.MarkLabel(continuation1);

            // update pointers
            g.Emit(OpCodes.Ldarg_0);
            // Dup keeps this on the stack for both the field load and the store, growing the range
            // by one char: se += 2, or ss -= 2 right to left.
            g.Emit(OpCodes.Dup);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);

            switch(logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Add);
                    g.Emit(OpCodes.Stfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Sub);
                    g.Emit(OpCodes.Stfld, SegmenterFields.ss);
                    break;
            }

            // Loop test: another char is read only while se < e, or ss > s right to left.
            g.MarkLabel(update);

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldarg_0);

            switch(logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.e);
                    g.Emit(OpCodes.Blt_Un_S, loopBegin);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.s);
                    g.Emit(OpCodes.Bgt_Un_S, loopBegin);
                    break;
            }

            // At the bound, ip is set to it so the next call returns false, and the result tells
            // whether the trailing range holds any chars; in the example's second call "c" gives
            // [P + 6, P + 8) and true.
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.e);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.s);
                    break;
            }

            g.Emit(OpCodes.Stfld, SegmenterFields.ip);

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    break;
            }

            g.Emit(OpCodes.Ldarg_0);

            switch (logic.FlowDirection)
            {
                case FlowDirection.LeftToRight:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.ss);
                    g.Emit(OpCodes.Cgt_Un);
                    break;
                case FlowDirection.RightToLeft:
                    g.Emit(OpCodes.Ldfld, SegmenterFields.se);
                    g.Emit(OpCodes.Clt_Un);
                    break;
            }

            g.Emit(OpCodes.Ret);
        }

        #endregion
        #region Extension Switch Functions

        private void SwitchSmall(char p)
        {
            switch (p)
            {
                case '0':
                    p = ' ';
                    break;
                case '1':
                    p = ' ';
                    break;
            }
        }

        private void SwitchNormal(char p)
        {
            switch (p)
            {
                case '0':
                    p = ' ';
                    break;
                case '1':
                    p = ' ';
                    break;
                case '2':
                    p = ' ';
                    break;
                case '3':
                    p = ' ';
                    break;
                case '4':
                    p = ' ';
                    break;
                case '5':
                    p = ' ';
                    break;
                case '6':
                    p = ' ';
                    break;
                case '7':
                    p = ' ';
                    break;
                case '8':
                    p = ' ';
                    break;
                case '9':
                    p = ' ';
                    break;
            }
        }

        private void SwitchMissing(char p)
        {
            switch (p)
            {
                case '0':
                    p = ' ';
                    break;
                case '1':
                    p = ' ';
                    break;
                case '2':
                    p = ' ';
                    break;
                case '3':
                    p = ' ';
                    break;
                case '8':
                    p = ' ';
                    break;
                case '9':
                    p = ' ';
                    break;
            }
        }

        private void SwitchBreaking(char p)
        {
            switch (p)
            {
                case '0':
                    p = ' ';
                    break;
                case '1':
                    p = ' ';
                    break;
                case '2':
                    p = ' ';
                    break;
                case '3':
                    p = ' ';
                    break;
                case '4':
                    p = ' ';
                    break;
                case '6':
                    p = ' ';
                    break;
                case '7':
                    p = ' ';
                    break;
                case '8':
                    p = ' ';
                    break;
                case '9':
                    p = ' ';
                    break;
                case 'x':
                    p = ' ';
                    break;
            }
        }

        private void SwitchBreakingBlock(char p)
        {
            switch (p)
            {
                case '0':
                    p = ' ';
                    break;
                case '1':
                    p = ' ';
                    break;
                case '2':
                    p = ' ';
                    break;
                case '3':
                    p = ' ';
                    break;
                case '4':
                    p = ' ';
                    break;
                case '6':
                    p = ' ';
                    break;
                case '7':
                    p = ' ';
                    break;
                case '8':
                    p = ' ';
                    break;
                case '9':
                    p = ' ';
                    break;
                case 'a':
                    p = ' ';
                    break;
                case 'b':
                    p = ' ';
                    break;
                case 'c':
                    p = ' ';
                    break;
                case 'd':
                    p = ' ';
                    break;
                case 'e':
                    p = ' ';
                    break;
            }
        }

        #endregion
        #region Extension Testing

        /// <summary>
        /// Compiles the s check for a given generator: producing the following c# code
        /// (<see cref="SegmenterFields.s"/>) > (p - 2)  that denotes a beyond left position check
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fail"></param>
        private void EmitSCheck(ILGenerator g, Label fail)
        {
            // Branches to fail when p - 2 falls below s (unsigned compare), that is, when no char
            // precedes p inside the text.
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Sub);
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldfld, SegmenterFields.s);
            g.Emit(OpCodes.Blt_Un_S, fail);
        }

        /// <summary>
        /// Compiles the e check for a given generator: producing the following c# code
        /// (<see cref="SegmenterFields.e"/> ) <= (p + 2)  that denotes a beyond right position check
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fail"></param>
        private void EmitECheck(ILGenerator g, Label fail)
        {
            // Branches to fail when p + 2 is at or past e, so a following char counts as present
            // only when p + 2 < e.
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Add);
            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldfld, SegmenterFields.e);
            g.Emit(OpCodes.Bge_Un_S, fail);
        }

        /// <summary>
        /// Compiles the <code>*(p - 2)<code> position check for a given generator: producing the following c# code that 
        /// denotes a check for the preceding position of the given <see cref="CharacterCheckBaseMethod.IsVoid"/> or <see cref="CharacterCheckBaseMethod.IsBlock"/>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fail"></param>
        private void EmitPtSCheck(ILGenerator g, Label fail, CharacterCheckBaseMethod method)
        {
            // The neighbour pointer p - 2 is handed to the check method's call and a false result
            // branches to fail; callers emit EmitSCheck first so this neighbour lies inside the
            // text.
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Sub);
            method.EmitCall(g);
            g.Emit(OpCodes.Brfalse_S, fail);
        }

        /// <summary>
        /// Compiles the <code>*(p - 2)<code> position check for a given generator: producing the following c# code that 
        /// denotes a check for the preceding position of the given <see cref="CharacterCheckBaseMethod.IsVoid"/> or <see cref="CharacterCheckBaseMethod.IsBlock"/>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fail"></param>
        private void EmitPtSCheck(ILGenerator g, Label branch, CharacterCheckBaseMethod method, OpCode code)
        {
            // Same as the overload above, but the caller picks the branch opcode; EmitAtEitherEnd
            // passes Brtrue_S to jump on success rather than on failure.
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Sub);
            method.EmitCall(g);
            g.Emit(code, branch);
        }

        /// <summary>
        /// Compiles the <code>*(p + 2)<code> position check for a given generator: producing the following c# code that 
        /// denotes a check for the next position of the given <see cref="CharacterCheckBaseMethod.IsVoid"/> or <see cref="CharacterCheckBaseMethod.IsBlock"/>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fail"></param>
        private void EmitNtECheck(ILGenerator g, Label fail, CharacterCheckBaseMethod method)
        {
            // Tests the following char at p + 2 and branches to fail on a false result; EmitECheck
            // must be emitted first to keep p + 2 inside the text.
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Add);
            method.EmitCall(g);
            g.Emit(OpCodes.Brfalse_S, fail);
        }

        private void EmitBetween(ILGenerator g, Label fail, CharacterCheckBaseMethod method)
        {
            // Passes only when both neighbours exist and both satisfy the method; any of the four
            // tests jumping to fail rejects the char.
            EmitSCheck(g, fail);
            EmitECheck(g, fail);
            EmitPtSCheck(g, fail, method);
            EmitNtECheck(g, fail, method);
        }

        private void EmitAtEitherEnd(ILGenerator g, Label fail, CharacterCheckBaseMethod method)
        {
            Label nonStart = g.DefineLabel();
            Label pass = g.DefineLabel();

            // Passes when either neighbour exists and satisfies the method: a passing preceding
            // char jumps straight to pass, while a missing or failing one falls through nonStart
            // so the following char decides.
            EmitSCheck(g, nonStart);
            EmitPtSCheck(g, pass, method, OpCodes.Brtrue_S);
            g.MarkLabel(nonStart);
            EmitECheck(g, fail);
            EmitNtECheck(g, fail, method);
            // pass is marked at the end, so the code the caller emits right after this helper is
            // the success path.
            g.MarkLabel(pass);
        }

        /// <summary>
        /// Emits the tail of IsVoid for a char found in the extension set: it returns false,
        /// keeping the char in the segment, when the neighbour condition holds, and true otherwise.
        /// </summary>
        private void EmitExtensionPositionCheck(ILGenerator g, Label exFail, SegmenterLogic logic, PositionCondition condition)
        {
            RelativePosition cond = condition.Position;
            Label fail = g.DefineLabel();

            switch (cond)
            {
                // Following and Preceding are relative to the scan: Following looks at the char
                // already passed, p - 2 left to right and p + 2 right to left, and Preceding looks
                // the other way.
                case RelativePosition.Following:
                    switch (logic.FlowDirection)
                    {
                        case FlowDirection.LeftToRight:
                            EmitSCheck(g, fail);
                            EmitPtSCheck(g, fail, condition.BaseMethod);
                            break;
                        case FlowDirection.RightToLeft:
                            EmitECheck(g, fail);
                            EmitNtECheck(g, fail, condition.BaseMethod);
                            break;
                    }
                    break;
                case RelativePosition.Preceding:
                    switch (logic.FlowDirection)
                    {
                        case FlowDirection.LeftToRight:
                            EmitECheck(g, fail);
                            EmitNtECheck(g, fail, condition.BaseMethod);
                            break;
                        case FlowDirection.RightToLeft:
                            EmitSCheck(g, fail);
                            EmitPtSCheck(g, fail, condition.BaseMethod);
                            break;
                    }
                    break;
                case RelativePosition.Between:
                    EmitBetween(g, fail, condition.BaseMethod);
                    break;
                case RelativePosition.AtEitherEnd:
                    EmitAtEitherEnd(g, fail, condition.BaseMethod);
                    break;
            }


            // Success path of the condition: the extension char is not void.
            g.Emit(OpCodes.Ldc_I4_0);
            g.Emit(OpCodes.Ret);

            g.MarkLabel(fail);

            // Without sentence counting, chars outside the extension share this return-true exit;
            // with counting, EmitIsVoid marks exFail before the counting code instead, as a label
            // can be marked only once.
            if (!logic.CountSentences)
            {
                g.MarkLabel(exFail);
            }

            g.Emit(OpCodes.Ldc_I4_1);
            g.Emit(OpCodes.Ret);
        }

        private void EmitSentenceCountingCode(ILGenerator g, SegmenterLogic logic)
        {
            // The emitted tail always returns true, so the char at p is void either way; it adds
            // one to SentenceCount only when *p is '.', '?' or '!' and the char before it lies
            // inside the text and passes the base check.
            Label missing = g.DefineLabel();
            Label fail = g.DefineLabel();
            // ./?/!
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldind_U2);
            g.Emit(OpCodes.Ldc_I4_S, (short)'.');
            g.Emit(OpCodes.Beq_S, missing);
            {
                g.Emit(OpCodes.Ldarg_1);
                g.Emit(OpCodes.Ldind_U2);
                g.Emit(OpCodes.Ldc_I4_S, (short)'?');
                g.Emit(OpCodes.Beq_S, missing);

                {
                    g.Emit(OpCodes.Ldarg_1);
                    g.Emit(OpCodes.Ldind_U2);
                    g.Emit(OpCodes.Ldc_I4_S, (short)'!');
                    // Only '!' remains; any other char skips straight to the shared return.
                    g.Emit(OpCodes.Bne_Un_S, fail);
                }
            }
            g.MarkLabel(missing);

            // (p-2) -> pt (beyond s)
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);

            // The char just before the punctuation in the text, p - 2, is checked in either scan
            // direction, so both directions count the same sentences.
            g.Emit(OpCodes.Sub);

            g.Emit(OpCodes.Ldarg_0);
            g.Emit(OpCodes.Ldfld, SegmenterFields.s);
            // A punctuation mark at the very start of the text has no char before it and is not
            // counted.
            g.Emit(OpCodes.Blt_Un_S, fail);

            // *pt is whitespace
            g.Emit(OpCodes.Ldarg_1);
            g.Emit(OpCodes.Ldc_I4_2);
            g.Emit(OpCodes.Conv_I);
            g.Emit(OpCodes.Sub);
            logic.CharacterCheck.BaseMethod.EmitCall(g);
            // Example with a base check that accepts letters and rejects spaces: in "Hi. " the '.'
            // follows 'i', so SentenceCount rises by one, while a '.' right after a space adds
            // nothing.
            g.Emit(OpCodes.Brfalse_S, fail);

            // increment sentences
            g.Emit(OpCodes.Ldarg_0);
            // Dup keeps this on the stack for both the load and the store of SentenceCount.
            g.Emit(OpCodes.Dup);
            g.Emit(OpCodes.Ldfld, SegmenterFields.SentenceCount);
            g.Emit(OpCodes.Ldc_I4_1);
            g.Emit(OpCodes.Add);
            g.Emit(OpCodes.Stfld, SegmenterFields.SentenceCount);

            // return true
            g.MarkLabel(fail);
            g.Emit(OpCodes.Ldc_I4_1);
            g.Emit(OpCodes.Ret);
        }

        private void ScanExtensions(SegmenterLogic logic, out PositionCondition positionCondition )
        {
            // Validates every extension and collects the single position condition they share; the
            // out value is null when no extension has one, otherwise a new PositionCondition built
            // from the shared position and method info.
            bool conditionSet = false;
            RelativePosition cond = RelativePosition.Between;
            MethodInfo info = null;

            for(int i = 0; i < logic.CharacterCheck.Extensions.Count; i++)
            {
                CharacterCheckExtension ext = logic.CharacterCheck.Extensions[i];

                if (logic.CountSentences)
                {
                    // With sentence counting on, an extension may not hold '.', '?' or '!', since
                    // an extension char takes the position-check path in IsVoid and would never
                    // reach the counting code.
                    if( ext.Characters.Contains('.') || ext.Characters.Contains('?') || ext.Characters.Contains('!'))
                    {
                        throw new NotSupportedException();
                    }
                }

                if (ext.PositionCondition != null)
                {
                    if (conditionSet)
                    {
                        // Conditions must agree in position and in base method name; a second,
                        // different condition throws instead of being merged, and methods are told
                        // apart only by Name.
                        if (cond != ext.PositionCondition.Position || info.Name != ext.PositionCondition.BaseMethod.Info.Name)
                        {
                            throw new NotImplementedException();
                        }
                    }

                    conditionSet = true;

                    cond = ext.PositionCondition.Position;
                    info = ext.PositionCondition.BaseMethod.Info;
                }
            }

            positionCondition = conditionSet ? new PositionCondition(cond, info) : null;
        }

        private Label EmitExtensionCheck(ILGenerator g, CharacterCheckExtension extension)
        {
            // Emits an equality chain on *p: each char but the last jumps to match on equality,
            // and the last jumps to the returned fail label on inequality, so a char in the set
            // falls through past match. Example with set {'-', '_'}: *p == '-' jumps to match,
            // otherwise *p != '_' jumps to fail.
            Label match = g.DefineLabel();
            Label fail = g.DefineLabel();
            int i = 0;

            foreach (char c in extension.Characters)
            {
                // i counts the chars already handled, so the test is true for every char except
                // the last one enumerated.
                if (i++ < extension.Characters.Count - 1)
                {
                    g.Emit(OpCodes.Ldarg_1);
                    g.Emit(OpCodes.Ldind_U2);
                    // Ldc_I4 with a full int is used instead of the short form because char values
                    // above 127 do not fit Ldc_I4_S. Beq takes a four-byte offset, so match is
                    // reached past any number of chars.
                    g.Emit(OpCodes.Ldc_I4, (int)c);
                    g.Emit(OpCodes.Beq, match);
                }
                else
                {
                    g.Emit(OpCodes.Ldarg_1);
                    g.Emit(OpCodes.Ldind_U2);
                    g.Emit(OpCodes.Ldc_I4, (int)c);
                    g.Emit(OpCodes.Bne_Un_S, fail);
                    // match is marked right after the last test, where the matched path continues
                    // into the code the caller emits next.
                    g.MarkLabel(match);
                }
            }

            // fail is returned unmarked; the caller must mark it exactly once, either in
            // EmitExtensionPositionCheck or in EmitIsVoid.
            return fail;
        }

        #endregion

        #region Customized Functionality
        
        /// <summary>
        /// Compiles a <see cref="SegmenterBuilder.IsVoidMethod"/> method under the context of the given logic
        /// (<see cref="Segmenter.IsVoid"/> suffices for non-customized space exclusions (e.g. white-leaders))
        /// </summary>
        /// <param name="logic"></param>
        public void EmitIsVoid(SegmenterLogic logic)
        {
            // The method is defined on the builder's type and stored in IsVoidMethod for the
            // MoveNext body to call; it takes this and the char pointer and returns true when the
            // char ends a segment.
            builder.IsVoidMethod = builder.Type.DefineMethod("IsVoid", MethodAttributes.Private | MethodAttributes.Final | MethodAttributes.HideBySig, Types.Bool, Signatures.IsVoid);
            ILGenerator g = builder.IsVoidMethod.GetILGenerator();

            // Every path starts with the base check on *p, and a char that passes it is never
            // void.
            g.Emit(OpCodes.Ldarg_1);
            logic.CharacterCheck.BaseMethod.EmitCall(g);

            if (logic.CharacterCheck.Extensions.Count == 0)
            {
                if (!logic.CountSentences)
                {
                    // logic: not check(*p)
                    g.Emit(OpCodes.Ldc_I4_0);
                    g.Emit(OpCodes.Ceq);
                    g.Emit(OpCodes.Ret);
                }
                else
                {
                    Label noFullStop = g.DefineLabel();
                    // A char that fails the base check goes to sentence counting, which returns
                    // true after possibly counting it.
                    g.Emit(OpCodes.Brfalse_S, noFullStop);
                    g.Emit(OpCodes.Ldc_I4_0);
                    g.Emit(OpCodes.Ret);

                    g.MarkLabel(noFullStop);
                    EmitSentenceCountingCode(g, logic);
                }
            }
            else
            {
                Label extensionCheck = g.DefineLabel();
                // Only chars failing the base check reach the extension logic.
                g.Emit(OpCodes.Brfalse_S, extensionCheck);
                // Extension positional check
                g.Emit(OpCodes.Ldc_I4_0);
                g.Emit(OpCodes.Ret);
                g.MarkLabel(extensionCheck);

                PositionCondition condition;
                // ScanExtensions runs before the count checks, so a forbidden punctuation char
                // throws NotSupportedException even when several extensions are present.
                ScanExtensions(logic, out condition);

                // Only one extension is compiled; two or more throw NotImplementedException while
                // compiling.
                if (logic.CharacterCheck.Extensions.Count > 1)
                {
                    throw new NotImplementedException();
                }

                if (logic.CharacterCheck.BaseMethod.ParameterType.IsPointer)
                {
                    throw new NotImplementedException();
                }

                // The returned label is where chars outside the extension go; the code emitted
                // right after this call runs for chars inside it.
                Label exBranch = EmitExtensionCheck(g, logic.CharacterCheck.Extensions[0]);

                if (condition != null)
                {
                    // Example with extension {'-'}, a Between condition and a letter check: in
                    // "a-b" both neighbours of '-' pass, so it is not void and "a-b" stays one
                    // segment; in "a- b" the space after '-' fails and the '-' splits.
                    EmitExtensionPositionCheck(g, exBranch, logic, condition);
                }
                else
                {
                    // With no condition, an extension char always joins the segment.
                    g.Emit(OpCodes.Ldc_I4_0);
                    g.Emit(OpCodes.Ret);
                }

                if (logic.CountSentences)
                {
                    // exBranch is marked here only when the position check did not mark it, so
                    // chars outside the extension fall into sentence counting.
                    g.MarkLabel(exBranch);
                    EmitSentenceCountingCode(g, logic);
                }
                else if (condition == null)
                {
                    // Without counting, a char outside the extension is void.
                    g.MarkLabel(exBranch);
                    g.Emit(OpCodes.Ldc_I4_1);
                    g.Emit(OpCodes.Ret);
                }
            }
        }

        public void EmitDipsose()
        {
            // The emitted Dispose does nothing but return.
            ILGenerator g = builder.DisposeMethod.GetILGenerator();
            g.Emit(OpCodes.Ret);
        }

        #endregion
    }
}
