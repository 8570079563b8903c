/*
 * Groups a roof bracing and any number of vertical bracings with an index, and turns them into one
 * Verification tree.
 */
using System.Collections.Generic;
using Dalrino.Contracts.Data;

namespace Dalrino.Contracts.UI.Contreventement;

public sealed class ContreventementObject : IVerifiable
{
    private int _indexCbv;

    public int IndexCBV
    {
        get => _indexCbv;
        set => _indexCbv = value;
    }

    private ContreventementToiture _toiture = new();
    private List<IContreventementVertical> _verticalBracings = new();

    public ContreventementToiture Toiture
    {
        get => _toiture;
        set => _toiture = value;
    }

    public List<IContreventementVertical> VerticalBracings
    {
        get => _verticalBracings;
        set => _verticalBracings = value;
    }


    // -------------------- Verification --------------------
    public Verification ToVerification()
    {
        // The IndexCBV entry carries a callback, so an edit made through the verification tree
        // writes back into this object. A null Toiture makes this call throw.
        var children = new List<IDataType>
        {
            new NumberData(IndexCBV)
                .SetName("IndexCBV")
                .SetCallback(v => IndexCBV = v),

            new DataVerification(Toiture.ToVerification())
                .SetName("Section")
        };

        // Only bracings that implement IVerifiable are added, and the rest are skipped without
        // notice. Every child except the index is named "Section", and a null VerticalBracings
        // list throws here.
        foreach (var bracing in VerticalBracings)
        {
            if (bracing is IVerifiable v)
            {
                children.Add(
                    new DataVerification(v.ToVerification())
                        .SetName("Section")
                );
            }
        }

        return Verification.Create(
            "Contreventement",
            children
        );
    }
}
