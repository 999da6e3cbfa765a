// claimed by data
