/*
 * Keeps the client's shared game state in a scene singleton: the local player, the current table,
 * feature-tile flags, the product catalogue and active sales. Sales are merged into one list keyed
 * by product id, and that list drives both the displayed pack counts and the choice of a chip pack
 * to cover a shortfall. AllProducts must be filled before sales that target every chip or gold
 * pack arrive, since those sales are expanded against the catalogue at that moment.
 */
using System.Collections.Generic;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using TeenPatti.Purchase;
using UnityEngine;
using System.Linq;

public class GameModel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until this component has awoken.
	/// </summary>
	public static GameModel instance = null;

	public PlayerModel ThisPlayer = new PlayerModel();
	public TableModel Table = null;
    public TeenPattiGameType GameType;
    
    public string AvatarBaseUrl = string.Empty;
    public Dictionary<string, PurchaseConfigPacketData> AllProducts = new Dictionary<string, PurchaseConfigPacketData>();
    public List<SalePacketData> Sales = new List<SalePacketData>();
    public List<SngTemplatePD> SngTemplates = new List<SngTemplatePD>();
    public int CurrentSngTemplateId = 0;

    private EventDispatcher eventDispatcher = null;

    public PurchaseConfigPacketData[] PurchaseConfiguration = null;

    public bool PrivateTableFairDealEnabled = false;
    public bool PrivateTableRoyalVariationEnabled = false;
    public bool PrivateNonLimitTablesEnabled = false;
    public bool NonLimitTileEnabled = false;
    public bool BestOfFourTileEnabled = false;
    public bool ImagineOneTileEnabled = false;
    public bool MuflisTileEnabled = false;
    public bool HukamTileEnabled = false;
    public bool RoyalTileEnabled = false;
    public bool SweepstakesTileEnabled = false;
    public bool PrivateTablesTileEnabled = false;
    public bool SitNGoTileEnabled = false;
    public bool FreeChipsTileEnabled = false;
    public bool IsNoLimitInvitationEnabled = false;

    /// <summary>
    /// Players are matched by uniqueId, not by object reference, so a separate PlayerModel with the
    /// same id counts as this player.
    /// </summary>
    public bool IsThisPlayer( PlayerModel player )
    {
        return(player.PlayerInfo.uniqueId == this.ThisPlayer.PlayerInfo.uniqueId);
    }

    void Awake()
    {
        instance = this;
        // Needs a scene object named exactly "EventDispatcher" that carries an EventDispatcher
        // component.
        this.eventDispatcher = GameObject.Find( "EventDispatcher" ).GetComponent<EventDispatcher>();
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown productId throws instead of returning a
    /// default.
    /// </summary>
    public ProductType GetProductType( string productId )
    {
        return( this.AllProducts[ productId ].productType );
    }

    public int GetProductCount( string productId )
    {
        // The scaled count is truncated toward zero, e.g. count 100 with bonusMod 1.25 gives 125,
        // and count 3 with bonusMod 1.5 gives 4.
        return((int)(this.AllProducts[ productId ].count * this.GetSaleMultiplier( productId )));
    }
    
    public float GetSaleMultiplier( string productId )
    {
        // A product with no sale keeps a multiplier of 1, and only the first matching sale in the
        // list is used.
        float multiplier = 1f;
        for( int i = 0; i < this.Sales.Count; i++ )
        {
            if( this.Sales[ i ].productId == productId )
            {
                multiplier = this.Sales[ i ].bonusMod;
                break;
            }
        }
        return( multiplier );
    }

    public void AddSaleToSaleData( SalePacketData sale )
    {
        // Turns the server's remaining seconds into an end time on the realtimeSinceStartup clock,
        // so expiry checks must compare against that same clock.
        sale.timeToEndInSeconds += (long)Time.realtimeSinceStartup;

        if (sale.saleType == SaleType.ALL_CHIPS_PACKS || sale.saleType == SaleType.ALL_GOLD_PACKS)
        {
            // Each catalogue product whose type matches the sale gets its own copy of the sale
            // with its own productId, so that per-product lookups find it.
            foreach( KeyValuePair< string, PurchaseConfigPacketData > entry in this.AllProducts )
            {
                if((entry.Value.productType == ProductType.CHIPS && sale.saleType == SaleType.ALL_CHIPS_PACKS) ||
                   (entry.Value.productType == ProductType.GOLD  && sale.saleType == SaleType.ALL_GOLD_PACKS))
                {
                    this.Sales.RemoveAll( x => x.productId == sale.productId );
                    SalePacketData temp = new SalePacketData();
                    temp.saleId = sale.saleId;
                    temp.bonusMod = sale.bonusMod;
                    temp.productId = entry.Value.productId;
                    temp.timeToEndInSeconds = sale.timeToEndInSeconds;
                    this.Sales.Add( temp );
                }
            }
            // The original sale is kept as well, under its own productId, alongside the
            // per-product copies.
            this.Sales.Add( sale );
        }
        else if (sale.saleType == SaleType.PRODUCT_ID) 
        {
            // Replaces any earlier sale for this product, so each product keeps at most one
            // PRODUCT_ID sale.
            this.Sales.RemoveAll( x => x.productId == sale.productId );
            this.Sales.Add( sale );
        }
    }

    public void RemoveSaleFromSalesData( SalePacketData sale )
    {
        // Removes only the first entry whose productId matches; any later copies stay in the list.
        for( int i = 0; i < this.Sales.Count; i++ )
        {
            if( sale.productId == this.Sales[ i ].productId )
            {
                this.Sales.RemoveAt( i );
                break;
            }
        }
    }

    public void RemoveSaleFromAllSalesData( SalePacketData sale )
    {
        for( int i = 0; i < this.Sales.Count; i++ )
        {
            if( sale.productId == this.Sales[ i ].productId )
            {
                this.Sales.RemoveAt( i );
                break;
            }
        }
    }

    /// <summary>
    /// Needs at least one CHIPS product, because with none the index Count - 1 below is out of
    /// range and throws.
    /// </summary>
    public PurchaseConfigPacketData GetPackToSatisfyAmount( long amount )
    {
        List<PurchaseConfigPacketData> chipPacks = new List<PurchaseConfigPacketData>();
        
        foreach( PurchaseConfigPacketData packSelected in AllProducts.Values ) 
        {
            if( packSelected.productType == ProductType.CHIPS ) 
            {
                chipPacks.Add( packSelected );
            }
        }

        // Sorted by base count, so the search tries packs from smallest to largest before any sale
        // bonus is applied.
        List<PurchaseConfigPacketData> sortedChipPacks = chipPacks.OrderBy( x => x.count ).ToList();

        // Falls back to the largest pack by base count, with its count left unchanged, when no
        // pack's adjusted count exceeds amount.
        PurchaseConfigPacketData chipPack = sortedChipPacks[ sortedChipPacks.Count - 1 ];

        foreach( PurchaseConfigPacketData packSelected in sortedChipPacks )
        {
            long temp = packSelected.count;

            foreach( SalePacketData sale in this.Sales ) 
            {
                if( sale.productId == packSelected.productId ) 
                {
                    temp = (long)( packSelected.count * sale.bonusMod );
                    break;
                }
            }
            // The test is strict, e.g. with packs of 100 and 500 and a 2x sale on the 100 pack, an
            // amount of 150 picks the 100 pack (200 > 150), but an amount of 200 moves on to the
            // 500 pack.
            if( temp > amount )
            {
                chipPack = packSelected;
                // Writes the sale-adjusted count into the returned pack, so callers read the bonus
                // amount from count.
                chipPack.count = (int)temp;
                break;
            }
        }
        return( chipPack );
    }
}
