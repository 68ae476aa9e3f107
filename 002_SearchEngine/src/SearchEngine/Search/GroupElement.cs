using System.Collections;
using System.Text;
using App.WordBoundaries;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// A part of a parsed search expression: a word or a group.
    /// </summary>
    public abstract class Element
    {
        /// <summary>
        /// True when the expression excludes this part (NOT or a leading '-').
        /// </summary>
        public bool Excluded { get; internal set; }
    }

    /// <summary>
    /// A word of a search expression; a trailing '*' makes it a wildcard (prefix).
    /// </summary>
    public class WordElement : Element
    {
        internal WordElement(string content)
        {
            Content = content;
        }

        public string Content { get; }

        public bool IsWildcard
        {
            get { return Content.EndsWith("*"); }
        }
    }

    /// <summary>
    /// A group of a search expression: its children all match (AND), any matches (OR),
    /// or, for a quoted phrase, the words follow one another.
    /// </summary>
    public class GroupElement : Element
    {
        internal GroupElement() { }

        /// <summary>
        /// The Element parts of the group, in the order of the expression.
        /// </summary>
        public ArrayList Children { get; } = new ArrayList();

        public bool IsPhrase { get; internal set; }

        public bool IsOr { get; internal set; }

        /// <summary>
        /// The words of this group and its subgroups, in order, leaving out excluded parts.
        /// </summary>
        public ArrayList GetChildElementContents()
        {
            ArrayList contents = new ArrayList();
            foreach (Element child in Children)
            {
                if (child.Excluded)
                    continue;
                if (child is GroupElement)
                    contents.AddRange(((GroupElement)child).GetChildElementContents());
                else
                    contents.Add(((WordElement)child).Content);
            }
            return contents;
        }
    }

    /// <summary>
    /// Parses a search expression: words (a trailing '*' for a wildcard), "quoted phrases", (brackets),
    /// AND (also implied between parts), OR, and NOT or a leading '-' to exclude a part.
    /// </summary>
    internal class QueryParser
    {
        private readonly ArrayList tokens = new ArrayList(); // string; a phrase keeps its leading quote
        private readonly WordBreaker wordBreaker;
        private int next;

        internal QueryParser(string expression, Configuration configuration)
        {
            wordBreaker = new WordBreaker(configuration);
            Tokenize(expression ?? "");
        }

        internal GroupElement Parse()
        {
            if (tokens.Count == 0)
                return new GroupElement();
            Element element = ParseOr();
            if (next < tokens.Count)
                throw new InvalidSearchExpressionException("Unexpected '" + tokens[next] + "' in search expression.");
            return AsGroup(element);
        }

        private void Tokenize(string expression)
        {
            StringBuilder current = new StringBuilder();
            for (int i = 0; i < expression.Length; i++)
            {
                char c = expression[i];
                if (c == '"')
                {
                    Flush(current);
                    int end = expression.IndexOf('"', i + 1);
                    if (end < 0)
                        throw new InvalidSearchExpressionException("Unterminated phrase in search expression.");
                    tokens.Add("\"" + expression.Substring(i + 1, end - i - 1));
                    i = end;
                }
                else if (c == '(' || c == ')')
                {
                    Flush(current);
                    tokens.Add(c.ToString());
                }
                else if (char.IsWhiteSpace(c))
                    Flush(current);
                else
                    current.Append(c);
            }
            Flush(current);
        }

        private void Flush(StringBuilder current)
        {
            if (current.Length > 0)
                tokens.Add(current.ToString());
            current.Length = 0;
        }

        private string Peek()
        {
            return next < tokens.Count ? (string)tokens[next] : null;
        }

        private Element ParseOr()
        {
            GroupElement group = new GroupElement();
            group.IsOr = true;
            AddTo(group, ParseAnd());
            while (Peek() == "OR")
            {
                next++;
                AddTo(group, ParseAnd());
            }
            return group.Children.Count == 1 ? (Element)group.Children[0] : group;
        }

        private Element ParseAnd()
        {
            GroupElement group = new GroupElement();
            int parts = 0;
            string token = Peek();
            while (token != null && token != ")" && token != "OR")
            {
                if (token == "AND")
                {
                    next++;
                    if (parts == 0 || Peek() == null || Peek() == ")" || Peek() == "OR" || Peek() == "AND")
                        throw new InvalidSearchExpressionException("AND needs a part on each side.");
                }
                else
                {
                    AddTo(group, ParseUnary());
                    parts++;
                }
                token = Peek();
            }
            if (parts == 0)
                throw new InvalidSearchExpressionException(token == null ? "The search expression ends where a part is expected." : "'" + token + "' where a part is expected.");
            return group.Children.Count == 1 ? (Element)group.Children[0] : group;
        }

        private Element ParseUnary()
        {
            string token = Peek();
            if (token == "NOT")
            {
                next++;
                if (Peek() == null || Peek() == ")" || Peek() == "OR" || Peek() == "AND")
                    throw new InvalidSearchExpressionException("NOT needs a part after it.");
                Element excluded = ParseUnary();
                excluded.Excluded = true;
                return excluded;
            }
            next++;
            if (token == "(")
            {
                Element inner = ParseOr();
                if (Peek() != ")")
                    throw new InvalidSearchExpressionException("Missing ')' in search expression.");
                next++;
                return inner;
            }
            if (token.StartsWith("\""))
            {
                GroupElement phrase = Split(token.Substring(1));
                phrase.IsPhrase = true;
                return phrase;
            }
            bool exclude = token.Length > 1 && token[0] == '-';
            GroupElement words = Split(exclude ? token.Substring(1) : token);
            Element word = words.Children.Count == 1 ? (Element)words.Children[0] : words;
            words.IsPhrase = true; // a word the index breaks into parts is searched as a phrase
            word.Excluded = exclude;
            return word;
        }

        /// <summary>
        /// Splits text into words with the rules the index breaks document text with.
        /// </summary>
        private GroupElement Split(string text)
        {
            GroupElement group = new GroupElement();
            bool wildcard = text.EndsWith("*");
            text = text.TrimEnd('*');
            wordBreaker.SetText(text);
            for (int start = 0; start < text.Length; )
            {
                int end = wordBreaker.FindNextBoundary(start);
                if (wordBreaker.IsWordEnd(end))
                    group.Children.Add(new WordElement(text.Substring(start, end - start)));
                start = end;
            }
            if (wildcard && group.Children.Count > 0)
                group.Children[group.Children.Count - 1] = new WordElement(((WordElement)group.Children[group.Children.Count - 1]).Content + "*");
            return group;
        }

        private static void AddTo(GroupElement group, Element element)
        {
            if (element is GroupElement && ((GroupElement)element).Children.Count == 0)
                return; // nothing but punctuation
            group.Children.Add(element);
        }

        private static GroupElement AsGroup(Element element)
        {
            if (element is GroupElement && !element.Excluded)
                return (GroupElement)element;
            GroupElement group = new GroupElement();
            group.Children.Add(element);
            return group;
        }
    }
}
