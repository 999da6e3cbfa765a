// claimed by race
