using Dalrino.Contracts.UI;
using Dalrino.Core.FiniteElement.Structure;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Core.Services;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core;

namespace Dalrino.API.Services
{
    /// <summary>
    /// Constructeur fluide pour créer un MemberParameters.
    /// Par défaut : aucun flambement, IsStabilisingForce = None, LateralBucklingType = Bending.
    /// </summary>
    internal sealed class MemberParameterBuilder
    {
        /// <summary>
        /// Every With* call converts raw positions into design values against this length, so the
        /// length must be fixed before any of them runs.
        /// </summary>
        private readonly double memberLength;
        private readonly SteelVerificationMemberContext context;
        private double[] slsBucklingPositions;
        private double[] slsSupportPositions;

        private MemberParameterBuilder(double length)
        {
            memberLength = length;
            // Unlike the purlin defaults, interaction instability starts as None.
            context = new SteelVerificationMemberContext
            {
                BucklingY = new(),
                BucklingZ = new(),
                BucklingTorsion = new(),
                LateralBucklingUp = new(),
                LateralBucklingDown = new(),
                IsStabilisingForce = StabilisingForceType.None,
                LateralBucklingType = LateralBucklingType.Bending,
                interactionInstabilityType = InteractionInstabilitiesType.None
            };
        }

        public static MemberParameterBuilder Create(double length) => new(length);

        /// <summary>
        /// Each With* replaces any earlier value, so when a method is called twice, only the last
        /// call counts.
        /// </summary>
        public MemberParameterBuilder WithBucklingY(double[] positions) { context.BucklingY = DesignParameters.GetBucklingDesignValues(positions, memberLength); return this; }
        public MemberParameterBuilder WithBucklingZ(double[] positions) { context.BucklingZ = DesignParameters.GetBucklingDesignValues(positions, memberLength); return this; }
        public MemberParameterBuilder WithBucklingTorsion(double[] positions) { context.BucklingTorsion = DesignParameters.GetBucklingDesignValues(positions, memberLength); return this; }
        public MemberParameterBuilder WithLateralBucklingUp(double[] positions) { context.LateralBucklingUp = DesignParameters.GetLateralBucklingDesignValues(positions, memberLength); return this; }
        public MemberParameterBuilder WithLateralBucklingDown(double[] positions) { context.LateralBucklingDown = DesignParameters.GetLateralBucklingDesignValues(positions, memberLength); return this; }

        public MemberParameterBuilder WithLateralBucklingType(LateralBucklingType type) { context.LateralBucklingType = type; return this; }
        public MemberParameterBuilder WithInteractionInstabilityType(InteractionInstabilitiesType type) { context.interactionInstabilityType = type; return this; }
        public MemberParameterBuilder WithVerificationProfileOverride(string profile) { context.VerificationProfileOverride = profile; return this; }

        public MemberParameterBuilder WithSlsBucklingPositions(double[] positions) { slsBucklingPositions = positions; return this; }
        public MemberParameterBuilder WithSlsSupportPositions(double[] positions) { slsSupportPositions = positions; return this; }

        /// <summary>
        /// Serviceability settings are built only when both the buckling positions and the support
        /// positions have been set. Otherwise slsCtx is null. No member type is passed here, unlike
        /// for purlins.
        /// </summary>
        public MemberParameters Build(Member member, uint colorRgb = 0u)
        {
            var slsCtx = (slsBucklingPositions != null && slsSupportPositions != null)
                ? DesignParameters.GetDetailledDesignParameters(slsBucklingPositions, slsSupportPositions, memberLength, true)
                : null;
            return new MemberParameters(member, context, slsCtx) { ColorRgb = colorRgb };
        }
    }
}
