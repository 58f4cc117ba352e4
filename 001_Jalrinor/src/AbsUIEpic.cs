/*
 * Tracks which dominator holds control (potentate) and which minister assists it, and moves
 * control between dominators looked up by name. On Start it builds the opposition and minister
 * dictionaries from the subclass, then hands control to the originator. Usurp makes a new
 * dominator the potentate and records the displaced one as its Predecessor; Suppress hands control
 * back, by default to the potentate's Predecessor. Assist and Retire attach and detach a minister
 * on a dominator. The name-based overloads resolve names through the dictionaries and pass the
 * results to the object overloads, which notify both sides before changing potentate.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbsUIEpic : MonoBehaviour
{
    /// <summary>
    /// Null until Start; changed only by the object overloads of Usurp and Suppress, and only when
    /// the incoming dominator is non-null.
    /// </summary>
    public AbsUIDominator potentate = null;
    public AbsUIMinister minister = null;
    /// <summary>
    /// Set by Retire to the minister the retiring dominator held just before, not to the minister
    /// passed in.
    /// </summary>
    public AbsUIMinister lastMinister = null;
    /// <summary>
    /// Keyed by name; null until Start, so every lookup must come after Start.
    /// </summary>
    public Dictionary<string, AbsUIDominator> oppositions = null;
    public Dictionary<string, AbsUIMinister> ministers = null;
    
    public abstract AbsUIDominator GenOriginator();

    public abstract Dictionary<string, AbsUIDominator> GenOppositions();
    
    public abstract Dictionary<string, AbsUIMinister> GenMinisters();

    /// <summary>
    /// Order matters: the dictionaries must exist before Usurp, because the originator is installed
    /// by looking its Name up in oppositions. The instance that takes control is the one stored
    /// there, not the object GenOriginator returns, and if the name is missing nothing is
    /// installed.
    /// </summary>
    public virtual void Start()
    {
        this.oppositions = GenOppositions();
        this.ministers = GenMinisters();
        this.Usurp(GenOriginator().Name);
    }

    /// <summary>
    /// Returns null for an unknown name.
    /// </summary>
    public virtual AbsUIDominator FindDominator(string dominatorName)
    {
        AbsUIDominator dominator = null;
        this.oppositions.TryGetValue(dominatorName, out dominator);
        return dominator;
    }

    public virtual AbsUIMinister FindMinister(string ministerName)
    {
        AbsUIMinister minister = null;
        this.ministers.TryGetValue(ministerName, out minister);
        return minister;
    }

    public virtual void Usurp(string usurperName)
    {
        this.Usurp(usurperName, null);
    }

    /// <summary>
    /// The dominator being displaced defaults to the current potentate.
    /// </summary>
    public virtual void Usurp(string usurperName, object info)
    {
        AbsUIDominator usurper = this.FindDominator(usurperName);
        AbsUIDominator usurped = this.potentate;
        this.Usurp(usurper, usurped, info);
    }

    public virtual void Usurp(string usurperName, string usurpedName, object info)
    {
        AbsUIDominator usurper = this.FindDominator(usurperName);
        // With an empty usurpedName the usurper's own Predecessor is displaced, so the usurper
        // must be found here.
        AbsUIDominator usurped = string.IsNullOrEmpty(usurpedName) ? usurper.Predecessor : this.FindDominator(usurpedName);
        this.Usurp(usurper, usurped, info);
    }

    /// <summary>
    /// Example: A in power, Usurp("B") sets B.Predecessor=A, runs B.Usurp, sets A.Usuper=B, runs
    /// A.Usurped, then potentate=B; a later Suppress() hands control back to A.
    /// </summary>
    public virtual void Usurp(AbsUIDominator usurper, AbsUIDominator usurped, object info)
    {
        // Usurping oneself, including both being null, does nothing.
        if (usurper == usurped) return;
        if (usurper != null) Dev.Log.D("usurper.Name:" + usurper.Name);
        if (usurped != null) Dev.Log.D("usurped.Name:" + usurped.Name);
        if (usurper != null)
        {
            // Predecessor is assigned before the usurper's hook so the hook can already read it.
            usurper.Predecessor = usurped;
            usurper.Usurp(this, usurped, info);
            if (usurped != null)
            {
                usurped.Usuper = usurper;
                usurped.Usurped(this, usurper, info);
            }
            
            this.potentate = usurper;
        }
    }

    public virtual void Suppress()
    {
        this.Suppress(null);
    }
    
    /// <summary>
    /// Requires a potentate, since its Predecessor becomes the suppresser.
    /// </summary>
    public virtual void Suppress(object info)
    {
        AbsUIDominator suppresser = this.potentate.Predecessor;
        AbsUIDominator suppressed = this.potentate;
        this.Suppress(suppresser, suppressed, info);
    }

    public virtual void Suppress(string suppresserName, object info)
    {
        AbsUIDominator suppresser = this.FindDominator(suppresserName);
        AbsUIDominator suppressed = this.potentate;
        this.Suppress(suppresser, suppressed, info); ;
    }


    public virtual void Suppress(string suppresserName, string suppressedName, object info)
    {
        AbsUIDominator suppresser = this.FindDominator(suppresserName);
        // With an empty suppressedName the suppresser's own Predecessor is the one suppressed.
        AbsUIDominator suppressed = string.IsNullOrEmpty(suppressedName) ? suppresser.Predecessor : this.FindDominator(suppressedName); ;
        this.Suppress(suppresser, suppressed, info);
    }

    /// <summary>
    /// Unlike Usurp, this leaves the Predecessor and Usuper links unchanged, so after A to B and
    /// back, B still lists A as its Predecessor.
    /// </summary>
    public virtual void Suppress(AbsUIDominator suppresser, AbsUIDominator suppressed, object info)
    {
        if (suppresser == suppressed) return;

        if (suppresser != null) Dev.Log.D("suppresser.Name:" + suppresser.Name);
        if (suppressed != null) Dev.Log.D("suppressed.Name:" + suppressed.Name);

        if (suppresser != null)
        {
            suppresser.Suppress(this, suppressed, info);
            if (suppressed != null)
            {
                suppressed.Suppressed(this, suppresser, info);
            }
            
            // Control changes only when there is a suppresser; a null suppresser leaves potentate
            // as it was.
            this.potentate = suppresser;
        }
    }

    public virtual void Assist(string ministerName)
    {
        this.Assist(ministerName, null);
    }

    /// <summary>
    /// Attaches the minister to whoever holds control.
    /// </summary>
    public virtual void Assist(string ministerName, object info)
    {
        AbsUIMinister minister = this.FindMinister(ministerName);
        this.Assist(this.potentate, minister, info);
    }

    public virtual void Assist(string dominatorName, string ministerName, object info)
    {
        AbsUIDominator dominator = this.FindDominator(dominatorName);
        AbsUIMinister minister = this.FindMinister(ministerName);
        this.Assist(dominator, minister, info);
    }

    /// <summary>
    /// The epic's minister is replaced even when it is null. The dominator's hook runs before
    /// dominator.minister is overwritten, so the hook still sees the previous minister.
    /// </summary>
    public virtual void Assist(AbsUIDominator dominator, AbsUIMinister minister, object info)
    {
        this.minister = minister;
        if (dominator != null)
        {
            dominator.Assist(this, minister, info);
            dominator.minister = minister;
        }
        if (minister != null)
        {
            minister.Assist(this, dominator, info);
        }
    }

    public virtual void Retire(string ministerName)
    {
        this.Retire(ministerName, null);
    }

    public virtual void Retire(string ministerName, object info)
    {
        AbsUIMinister minister = this.FindMinister(ministerName);
        this.Retire(this.potentate, minister, info);
    }

    public virtual void Retire(string dominatorName, string ministerName, object info)
    {
        AbsUIDominator dominator = this.FindDominator(dominatorName);
        AbsUIMinister minister = this.FindMinister(ministerName);
        this.Retire(dominator, minister, info);
    }
    
    /// <summary>
    /// lastMinister is updated only when there is a dominator. The epic's minister is cleared in
    /// every case, even if both arguments are null.
    /// </summary>
    public virtual void Retire(AbsUIDominator dominator, AbsUIMinister minister, object info)
    {
        if (dominator != null)
        {
            this.lastMinister = dominator.minister;
            dominator.Retire(this, minister, info);
            dominator.minister = null;
        }
        if (minister != null)
        {
            minister.Retire(this, dominator, info);
        }

        this.minister = null;
    }
}
