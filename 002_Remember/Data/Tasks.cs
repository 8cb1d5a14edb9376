using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Remember.Data
{
    /// <summary>
    /// One review of a study. All the reviews of one study share its TaskId; the last review of an
    /// endless scheme holds in NextTask the days until the next one.
    /// </summary>
    public class Tasks
    {
        public int Id { get; set; }

        public int TaskId { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The name of the scheme.
        /// </summary>
        public string Alguritem { get; set; }

        public DateTime Date { get; set; }

        public string Color { get; set; }

        public bool IsFinished { get; set; }

        public int? CategoryId { get; set; }

        public int? NextTask { get; set; }

        public string Comment { get; set; }

        [ForeignKey("CategoryId")]
        public Categories Category { get; set; }
    }
}
