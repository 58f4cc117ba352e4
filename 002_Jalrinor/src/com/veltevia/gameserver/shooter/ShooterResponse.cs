// The protocol's response and its parts, in protobuf-csharp-port 2.x's "Lite" shape (immutable messages, Builders); protobuf-net writes the wire format.
// The .proto is not in the repository: the field numbers are ours, the fields those the game uses. An unset message field reads null.
using System.Collections.Generic;
using System.IO;
using Google.ProtocolBuffers;
using ProtoBuf;

namespace com.veltevia.gameserver.shooter
{
    /// <summary>
    /// The ProtoMember numbers, not the member names, decide which wire field lands in which
    /// member. The numbers here have to match the ones the server writes.
    /// </summary>
    [ProtoContract]
    public sealed class ShooterResponse : GeneratedMessageLite<ShooterResponse, ShooterResponse.Builder>
    {
        [ProtoMember(1)]
        private int code_;
        [ProtoMember(2)]
        private string session_ = "";
        [ProtoMember(3)]
        private Types.ShooterUser player_;
        [ProtoMember(4)]
        private Types.ShooterEnemies enemies_;
        [ProtoMember(5)]
        private Types.RewardInfos rewardInfos_;
        [ProtoMember(6)]
        private Types.ShopItems shopItems_;
        [ProtoMember(7)]
        private Types.Consume consume_;
        [ProtoMember(8)]
        private Types.Rewards rewards_;
        /// <summary>
        /// This is a long with no Has flag, so an answer without it reads 0. A caller can't tell an
        /// absent rank from a rank of 0.
        /// </summary>
        [ProtoMember(9)]
        private long rewardRank_;

        /// <summary>
        /// The constructor is private, so outside code gets a response only through Builder.Build
        /// or ParseFrom.
        /// </summary>
        private ShooterResponse()
        {
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream and lets protobuf-net fill a new response from it.
        /// Members missing from the bytes keep their initial values.
        /// </summary>
        public static ShooterResponse ParseFrom(byte[] data)
        {
            return Serializer.Deserialize<ShooterResponse>(new MemoryStream(data));
        }

        public int Code
        {
            get { return code_; }
        }

        public string Session
        {
            get { return session_; }
        }

        public Types.ShooterUser Player
        {
            get { return player_; }
        }

        public Types.ShooterEnemies Enemies
        {
            get { return enemies_; }
        }

        public Types.RewardInfos RewardInfos
        {
            get { return rewardInfos_; }
        }

        public Types.ShopItems ShopItems
        {
            get { return shopItems_; }
        }

        public Types.Consume Consume
        {
            get { return consume_; }
        }

        /// <summary>
        /// This is the only presence test on the response. For Player, Enemies and the other parts,
        /// callers compare the getter with null themselves.
        /// </summary>
        public bool HasRewards
        {
            get { return rewards_ != null; }
        }

        public Types.Rewards Rewards
        {
            get { return rewards_; }
        }

        public long RewardRank
        {
            get { return rewardRank_; }
        }

        /// <summary>
        /// Setters write straight into the pending response with no checks. Part setters store the
        /// reference they are given, so one ShooterUser set on two builders ends up in both
        /// results.
        /// </summary>
        public sealed class Builder : GeneratedBuilderLite<ShooterResponse, Builder>
        {
            /// <summary>
            /// Every builder here creates its message through the private constructor, which it can
            /// reach because it is a nested class.
            /// </summary>
            private ShooterResponse result = new ShooterResponse();

            public int Code
            {
                get { return result.code_; }
                set { result.code_ = value; }
            }

            public string Session
            {
                get { return result.session_; }
                set { result.session_ = value; }
            }

            public Types.ShooterUser Player
            {
                get { return result.player_; }
                set { result.player_ = value; }
            }

            public Types.ShooterEnemies Enemies
            {
                get { return result.enemies_; }
                set { result.enemies_ = value; }
            }

            public Types.RewardInfos RewardInfos
            {
                get { return result.rewardInfos_; }
                set { result.rewardInfos_ = value; }
            }

            public Types.ShopItems ShopItems
            {
                get { return result.shopItems_; }
                set { result.shopItems_ = value; }
            }

            public Types.Consume Consume
            {
                get { return result.consume_; }
                set { result.consume_ = value; }
            }

            public Types.Rewards Rewards
            {
                get { return result.rewards_; }
                set { result.rewards_ = value; }
            }

            public long RewardRank
            {
                get { return result.rewardRank_; }
                set { result.rewardRank_ = value; }
            }

            /// <summary>
            /// Returns the pending response and keeps editing a shallow copy. Code = 1, Build()
            /// -&gt; a, Code = 2, Build() -&gt; b leaves a.Code at 1 and b.Code at 2, while a and b
            /// point at the same Player, Enemies and other part objects.
            /// </summary>
            public override ShooterResponse Build()
            {
                ShooterResponse built = result;
                result = (ShooterResponse)built.MemberwiseClone();
                return built;
            }
        }

        /// <summary>
        /// Holds the nested message kinds the response uses; the request also uses Consume. Each
        /// has private fields, read-only getters and a Builder whose Build returns its instance and
        /// keeps working on a copy.
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// One player's record. It holds the player's own data in ShooterResponse.Player and
            /// each entry of ShooterEnemies.
            /// </summary>
            [ProtoContract]
            public sealed class ShooterUser : GeneratedMessageLite<ShooterUser, ShooterUser.Builder>
            {
                [ProtoMember(1)]
                private string publicId_ = "";
                [ProtoMember(2)]
                private string name_ = "";
                /// <summary>
                /// The numeric fields here have no Has flags, so a score, rank or medal count of 0
                /// reads the same as one the server left out.
                /// </summary>
                [ProtoMember(3)]
                private long score_;
                [ProtoMember(4)]
                private long rank_;
                [ProtoMember(5)]
                private int level_;
                [ProtoMember(6)]
                private int medal_;
                [ProtoMember(7)]
                private int medalReward_;
                /// <summary>
                /// Alone among these strings it has no initializer, so it stays null when the wire
                /// carries none. HasChallengers reports that case, and Challengers turns null into
                /// an empty string for readers.
                /// </summary>
                [ProtoMember(8)]
                private string challengers_;
                [ProtoMember(9)]
                private string weapon1_ = "";
                [ProtoMember(10)]
                private string weapon1Levels_ = "";
                [ProtoMember(11)]
                private string weapon2_ = "";
                [ProtoMember(12)]
                private string weapon2Levels_ = "";
                /// <summary>
                /// The user's own Rewards, separate from the response-level one. It has no Has
                /// flag, so a reader checks it for null.
                /// </summary>
                [ProtoMember(13)]
                private Rewards rewards_;

                /// <summary>
                /// Private, so only ShooterUser and its nested Builder can create one.
                /// </summary>
                private ShooterUser()
                {
                }

                public string PublicId
                {
                    get { return publicId_; }
                }

                public string Name
                {
                    get { return name_; }
                }

                public long Score
                {
                    get { return score_; }
                }

                public long Rank
                {
                    get { return rank_; }
                }

                public int Level
                {
                    get { return level_; }
                }

                public int Medal
                {
                    get { return medal_; }
                }

                public int MedalReward
                {
                    get { return medalReward_; }
                }

                public bool HasChallengers
                {
                    get { return challengers_ != null; }
                }

                /// <summary>
                /// When the field is absent, HasChallengers is false and Challengers is empty. When
                /// it is sent empty, HasChallengers is true and Challengers is still empty.
                /// </summary>
                public string Challengers
                {
                    get { return challengers_ ?? ""; }
                }

                public string Weapon1
                {
                    get { return weapon1_; }
                }

                public string Weapon1Levels
                {
                    get { return weapon1Levels_; }
                }

                public string Weapon2
                {
                    get { return weapon2_; }
                }

                public string Weapon2Levels
                {
                    get { return weapon2Levels_; }
                }

                public Rewards Rewards
                {
                    get { return rewards_; }
                }

                public sealed class Builder : GeneratedBuilderLite<ShooterUser, Builder>
                {
                    /// <summary>
                    /// Starts from a fresh message, so any field the caller never sets keeps the
                    /// message's initial value in the built user.
                    /// </summary>
                    private ShooterUser result = new ShooterUser();

                    public string PublicId
                    {
                        get { return result.publicId_; }
                        set { result.publicId_ = value; }
                    }

                    public string Name
                    {
                        get { return result.name_; }
                        set { result.name_ = value; }
                    }

                    public long Score
                    {
                        get { return result.score_; }
                        set { result.score_ = value; }
                    }

                    public long Rank
                    {
                        get { return result.rank_; }
                        set { result.rank_ = value; }
                    }

                    public int Level
                    {
                        get { return result.level_; }
                        set { result.level_ = value; }
                    }

                    public int Medal
                    {
                        get { return result.medal_; }
                        set { result.medal_ = value; }
                    }

                    public int MedalReward
                    {
                        get { return result.medalReward_; }
                        set { result.medalReward_ = value; }
                    }

                    /// <summary>
                    /// The getter reads through the message's coalescing Challengers property while
                    /// the setter writes the raw field. So setting null reads back as an empty
                    /// string, yet leaves HasChallengers false.
                    /// </summary>
                    public string Challengers
                    {
                        get { return result.Challengers; }
                        set { result.challengers_ = value; }
                    }

                    public string Weapon1
                    {
                        get { return result.weapon1_; }
                        set { result.weapon1_ = value; }
                    }

                    public string Weapon1Levels
                    {
                        get { return result.weapon1Levels_; }
                        set { result.weapon1Levels_ = value; }
                    }

                    public string Weapon2
                    {
                        get { return result.weapon2_; }
                        set { result.weapon2_ = value; }
                    }

                    public string Weapon2Levels
                    {
                        get { return result.weapon2Levels_; }
                        set { result.weapon2Levels_ = value; }
                    }

                    public Rewards Rewards
                    {
                        get { return result.rewards_; }
                        set { result.rewards_ = value; }
                    }

                    /// <summary>
                    /// Makes the same shallow copy as the response's Build. A Rewards object set
                    /// before Build is shared by the returned user and by later users from this
                    /// builder until it is replaced.
                    /// </summary>
                    public override ShooterUser Build()
                    {
                        ShooterUser built = result;
                        result = (ShooterUser)built.MemberwiseClone();
                        return built;
                    }
                }
            }

            /// <summary>
            /// Wraps a repeated field of users. protobuf-net appends entries in the order read, so
            /// the list keeps the order they came in.
            /// </summary>
            [ProtoContract]
            public sealed class ShooterEnemies : GeneratedMessageLite<ShooterEnemies, ShooterEnemies.Builder>
            {
                /// <summary>
                /// Starts as an empty list, so an answer that lists no enemies gives an empty
                /// EnemiesList rather than null.
                /// </summary>
                [ProtoMember(1)]
                private List<ShooterUser> enemies_ = new List<ShooterUser>();

                private ShooterEnemies()
                {
                }

                /// <summary>
                /// AsReadOnly wraps the live list without copying it. Readers can't add or remove
                /// entries, but the ShooterUser objects they get are the message's own instances.
                /// </summary>
                public IList<ShooterUser> EnemiesList
                {
                    get { return enemies_.AsReadOnly(); }
                }

                public sealed class Builder : GeneratedBuilderLite<ShooterEnemies, Builder>
                {
                    private ShooterEnemies result = new ShooterEnemies();

                    /// <summary>
                    /// Appends to the pending list and returns the builder, so calls chain, for
                    /// example AddEnemies(a).AddEnemies(b).
                    /// </summary>
                    public Builder AddEnemies(ShooterUser value)
                    {
                        result.enemies_.Add(value);
                        return this;
                    }

                    /// <summary>
                    /// Besides the shallow copy, the builder gets its own list; without that,
                    /// AddEnemies after Build would grow the list the returned message wraps. For
                    /// example, AddEnemies(a), Build() -&gt; m1, AddEnemies(b), Build() -&gt; m2
                    /// gives m1 [a] and m2 [a, b].
                    /// </summary>
                    public override ShooterEnemies Build()
                    {
                        ShooterEnemies built = result;
                        result = (ShooterEnemies)built.MemberwiseClone();
                        result.enemies_ = new List<ShooterUser>(built.enemies_);
                        return built;
                    }
                }
            }

            /// <summary>
            /// One granted item: its id, title and icon for display, and how many. Rewards groups
            /// several of them.
            /// </summary>
            [ProtoContract]
            public sealed class Reward : GeneratedMessageLite<Reward, Reward.Builder>
            {
                [ProtoMember(1)]
                private string itemId_ = "";
                [ProtoMember(2)]
                private string itemTitle_ = "";
                [ProtoMember(3)]
                private string itemIcon_ = "";
                /// <summary>
                /// An int count that reads 0 when left out, so a count of 0 can't be told from a
                /// missing one.
                /// </summary>
                [ProtoMember(4)]
                private int itemCount_;

                private Reward()
                {
                }

                public string ItemId
                {
                    get { return itemId_; }
                }

                public string ItemTitle
                {
                    get { return itemTitle_; }
                }

                public string ItemIcon
                {
                    get { return itemIcon_; }
                }

                public int ItemCount
                {
                    get { return itemCount_; }
                }

                public sealed class Builder : GeneratedBuilderLite<Reward, Builder>
                {
                    private Reward result = new Reward();

                    public string ItemId
                    {
                        get { return result.itemId_; }
                        set { result.itemId_ = value; }
                    }

                    public string ItemTitle
                    {
                        get { return result.itemTitle_; }
                        set { result.itemTitle_ = value; }
                    }

                    public string ItemIcon
                    {
                        get { return result.itemIcon_; }
                        set { result.itemIcon_ = value; }
                    }

                    public int ItemCount
                    {
                        get { return result.itemCount_; }
                        set { result.itemCount_ = value; }
                    }

                    /// <summary>
                    /// Holds only strings and an int, so the copy kept by the builder shares
                    /// nothing mutable with the returned reward.
                    /// </summary>
                    public override Reward Build()
                    {
                        Reward built = result;
                        result = (Reward)built.MemberwiseClone();
                        return built;
                    }
                }
            }

            /// <summary>
            /// An ordered group of Reward entries. The response, a ShooterUser and a RewardInfo can
            /// each carry one.
            /// </summary>
            [ProtoContract]
            public sealed class Rewards : GeneratedMessageLite<Rewards, Rewards.Builder>
            {
                [ProtoMember(1)]
                private List<Reward> reward_ = new List<Reward>();

                private Rewards()
                {
                }

                public IList<Reward> RewardList
                {
                    get { return reward_.AsReadOnly(); }
                }

                /// <summary>
                /// Indexes the list directly, so an index below 0, or at or past the count, throws
                /// ArgumentOutOfRangeException. With three rewards, only 0, 1 and 2 are valid.
                /// </summary>
                public Reward GetReward(int index)
                {
                    return reward_[index];
                }

                public sealed class Builder : GeneratedBuilderLite<Rewards, Builder>
                {
                    private Rewards result = new Rewards();

                    /// <summary>
                    /// Appends and returns the builder for chaining, like the other Add methods
                    /// here.
                    /// </summary>
                    public Builder AddReward(Reward value)
                    {
                        result.reward_.Add(value);
                        return this;
                    }

                    /// <summary>
                    /// Copies the list for the builder, as ShooterEnemies does, so a reward added
                    /// after Build goes only into the next group built.
                    /// </summary>
                    public override Rewards Build()
                    {
                        Rewards built = result;
                        result = (Rewards)built.MemberwiseClone();
                        result.reward_ = new List<Reward>(built.reward_);
                        return built;
                    }
                }
            }

            /// <summary>
            /// One prize tier: the title, contents and icon to show, the RankMin and RankMax values
            /// it carries, and the Rewards attached to it.
            /// </summary>
            [ProtoContract]
            public sealed class RewardInfo : GeneratedMessageLite<RewardInfo, RewardInfo.Builder>
            {
                [ProtoMember(1)]
                private string title_ = "";
                [ProtoMember(2)]
                private string contents_ = "";
                [ProtoMember(3)]
                private string icon_ = "";
                /// <summary>
                /// Int bounds that read 0 when the server leaves them out. The message stores them
                /// as sent.
                /// </summary>
                [ProtoMember(4)]
                private int rankMin_;
                [ProtoMember(5)]
                private int rankMax_;
                /// <summary>
                /// Has no initializer, so a tier sent without rewards reads null here.
                /// </summary>
                [ProtoMember(6)]
                private Rewards rewards_;

                private RewardInfo()
                {
                }

                public string Title
                {
                    get { return title_; }
                }

                public string Contents
                {
                    get { return contents_; }
                }

                public string Icon
                {
                    get { return icon_; }
                }

                public int RankMin
                {
                    get { return rankMin_; }
                }

                public int RankMax
                {
                    get { return rankMax_; }
                }

                public Rewards Rewards
                {
                    get { return rewards_; }
                }

                public sealed class Builder : GeneratedBuilderLite<RewardInfo, Builder>
                {
                    private RewardInfo result = new RewardInfo();

                    public string Title
                    {
                        get { return result.title_; }
                        set { result.title_ = value; }
                    }

                    public string Contents
                    {
                        get { return result.contents_; }
                        set { result.contents_ = value; }
                    }

                    public string Icon
                    {
                        get { return result.icon_; }
                        set { result.icon_ = value; }
                    }

                    public int RankMin
                    {
                        get { return result.rankMin_; }
                        set { result.rankMin_ = value; }
                    }

                    public int RankMax
                    {
                        get { return result.rankMax_; }
                        set { result.rankMax_ = value; }
                    }

                    /// <summary>
                    /// Unlike the other builders' property setters, Rewards is set through a method
                    /// that returns the builder. The builder exposes no getter for it.
                    /// </summary>
                    public Builder SetRewards(Rewards value)
                    {
                        result.rewards_ = value;
                        return this;
                    }

                    /// <summary>
                    /// Makes a shallow copy, so the Rewards object is shared by the returned tier
                    /// and the builder's copy. A later SetRewards replaces it only in the builder's
                    /// copy.
                    /// </summary>
                    public override RewardInfo Build()
                    {
                        RewardInfo built = result;
                        result = (RewardInfo)built.MemberwiseClone();
                        return built;
                    }
                }
            }

            /// <summary>
            /// The tier list plus StartTime, EndTime and CurrentTime, stored as longs and passed
            /// through as sent. Any of the three reads 0 when the server leaves it out.
            /// </summary>
            [ProtoContract]
            public sealed class RewardInfos : GeneratedMessageLite<RewardInfos, RewardInfos.Builder>
            {
                [ProtoMember(1)]
                private List<RewardInfo> rewardInfo_ = new List<RewardInfo>();
                [ProtoMember(2)]
                private long startTime_;
                [ProtoMember(3)]
                private long endTime_;
                [ProtoMember(4)]
                private long currentTime_;

                private RewardInfos()
                {
                }

                public IList<RewardInfo> RewardInfoList
                {
                    get { return rewardInfo_.AsReadOnly(); }
                }

                public long StartTime
                {
                    get { return startTime_; }
                }

                public long EndTime
                {
                    get { return endTime_; }
                }

                public long CurrentTime
                {
                    get { return currentTime_; }
                }

                public sealed class Builder : GeneratedBuilderLite<RewardInfos, Builder>
                {
                    private RewardInfos result = new RewardInfos();

                    /// <summary>
                    /// Appends a tier and returns the builder.
                    /// </summary>
                    public Builder AddRewardInfo(RewardInfo value)
                    {
                        result.rewardInfo_.Add(value);
                        return this;
                    }

                    /// <summary>
                    /// Plain setters that replace the value outright, unlike the tier list, which
                    /// only grows through AddRewardInfo.
                    /// </summary>
                    public long StartTime
                    {
                        get { return result.startTime_; }
                        set { result.startTime_ = value; }
                    }

                    public long EndTime
                    {
                        get { return result.endTime_; }
                        set { result.endTime_ = value; }
                    }

                    public long CurrentTime
                    {
                        get { return result.currentTime_; }
                        set { result.currentTime_ = value; }
                    }

                    /// <summary>
                    /// Copies the tier list for the builder. The three long values are already
                    /// copied by the shallow clone itself.
                    /// </summary>
                    public override RewardInfos Build()
                    {
                        RewardInfos built = result;
                        result = (RewardInfos)built.MemberwiseClone();
                        result.rewardInfo_ = new List<RewardInfo>(built.rewardInfo_);
                        return built;
                    }
                }
            }

            /// <summary>
            /// One shop offer: the item, its title, icon and count, and its price as a PriceType
            /// string with a PriceCount amount.
            /// </summary>
            [ProtoContract]
            public sealed class ShopItem : GeneratedMessageLite<ShopItem, ShopItem.Builder>
            {
                [ProtoMember(1)]
                private string itemId_ = "";
                [ProtoMember(2)]
                private string itemTitle_ = "";
                [ProtoMember(3)]
                private string itemIcon_ = "";
                [ProtoMember(4)]
                private int itemCount_;
                [ProtoMember(5)]
                private string priceType_ = "";
                [ProtoMember(6)]
                private int priceCount_;
                /// <summary>
                /// A bool with no Has flag, so it reads false when the server leaves it out.
                /// </summary>
                [ProtoMember(7)]
                private bool isConsumables_;

                private ShopItem()
                {
                }

                public string ItemId
                {
                    get { return itemId_; }
                }

                public string ItemTitle
                {
                    get { return itemTitle_; }
                }

                public string ItemIcon
                {
                    get { return itemIcon_; }
                }

                public int ItemCount
                {
                    get { return itemCount_; }
                }

                public string PriceType
                {
                    get { return priceType_; }
                }

                public int PriceCount
                {
                    get { return priceCount_; }
                }

                public bool IsConsumables
                {
                    get { return isConsumables_; }
                }

                public sealed class Builder : GeneratedBuilderLite<ShopItem, Builder>
                {
                    private ShopItem result = new ShopItem();

                    public string ItemId
                    {
                        get { return result.itemId_; }
                        set { result.itemId_ = value; }
                    }

                    public string ItemTitle
                    {
                        get { return result.itemTitle_; }
                        set { result.itemTitle_ = value; }
                    }

                    public string ItemIcon
                    {
                        get { return result.itemIcon_; }
                        set { result.itemIcon_ = value; }
                    }

                    public int ItemCount
                    {
                        get { return result.itemCount_; }
                        set { result.itemCount_ = value; }
                    }

                    public string PriceType
                    {
                        get { return result.priceType_; }
                        set { result.priceType_ = value; }
                    }

                    public int PriceCount
                    {
                        get { return result.priceCount_; }
                        set { result.priceCount_ = value; }
                    }

                    public bool IsConsumables
                    {
                        get { return result.isConsumables_; }
                        set { result.isConsumables_ = value; }
                    }

                    /// <summary>
                    /// Holds only strings, ints and a bool, so the builder's copy shares nothing
                    /// mutable with the returned item.
                    /// </summary>
                    public override ShopItem Build()
                    {
                        ShopItem built = result;
                        result = (ShopItem)built.MemberwiseClone();
                        return built;
                    }
                }
            }

            /// <summary>
            /// The shop's offer list. It starts empty, so an answer with no offers gives an empty
            /// ShopItemList rather than null.
            /// </summary>
            [ProtoContract]
            public sealed class ShopItems : GeneratedMessageLite<ShopItems, ShopItems.Builder>
            {
                [ProtoMember(1)]
                private List<ShopItem> shopItem_ = new List<ShopItem>();

                private ShopItems()
                {
                }

                /// <summary>
                /// A read-only wrapper as in ShooterEnemies; the ShopItem objects inside are the
                /// message's own.
                /// </summary>
                public IList<ShopItem> ShopItemList
                {
                    get { return shopItem_.AsReadOnly(); }
                }

                public sealed class Builder : GeneratedBuilderLite<ShopItems, Builder>
                {
                    private ShopItems result = new ShopItems();

                    public Builder AddShopItem(ShopItem value)
                    {
                        result.shopItem_.Add(value);
                        return this;
                    }

                    /// <summary>
                    /// Copies the list for the builder, so items added after Build go only into the
                    /// next list.
                    /// </summary>
                    public override ShopItems Build()
                    {
                        ShopItems built = result;
                        result = (ShopItems)built.MemberwiseClone();
                        result.shopItem_ = new List<ShopItem>(built.shopItem_);
                        return built;
                    }
                }
            }

            /// <summary>
            /// Travels both ways: ShooterClientPool.Consume sends one inside a request with only
            /// ItemId set. A response has its own Consume field of this type, through which
            /// ItemCount and Done can come back as well.
            /// </summary>
            [ProtoContract]
            public sealed class Consume : GeneratedMessageLite<Consume, Consume.Builder>
            {
                [ProtoMember(1)]
                private string itemId_ = "";
                [ProtoMember(2)]
                private int itemCount_;
                /// <summary>
                /// Reads false when absent, so a reply without it looks the same as one that sends
                /// false.
                /// </summary>
                [ProtoMember(3)]
                private bool done_;

                /// <summary>
                /// Private like the others, so a request gets a Consume only through
                /// Consume.Builder.
                /// </summary>
                private Consume()
                {
                }

                public string ItemId
                {
                    get { return itemId_; }
                }

                public int ItemCount
                {
                    get { return itemCount_; }
                }

                public bool Done
                {
                    get { return done_; }
                }

                public sealed class Builder : GeneratedBuilderLite<Consume, Builder>
                {
                    private Consume result = new Consume();

                    /// <summary>
                    /// This is the only field ShooterClientPool.Consume sets, which leaves
                    /// ItemCount at 0 and Done false in what it sends.
                    /// </summary>
                    public string ItemId
                    {
                        get { return result.itemId_; }
                        set { result.itemId_ = value; }
                    }

                    public int ItemCount
                    {
                        get { return result.itemCount_; }
                        set { result.itemCount_ = value; }
                    }

                    public bool Done
                    {
                        get { return result.done_; }
                        set { result.done_ = value; }
                    }

                    /// <summary>
                    /// Holds only value fields and a string, so the builder's copy and the returned
                    /// object share nothing mutable.
                    /// </summary>
                    public override Consume Build()
                    {
                        Consume built = result;
                        result = (Consume)built.MemberwiseClone();
                        return built;
                    }
                }
            }
        }
    }
}
